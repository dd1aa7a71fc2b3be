/*
 * Builds and runs a SELECT on the shared SQLite connection and maps each row onto a new object
 * through reflection. Where and OrderBy append clauses to the buffer in call order. DoRead then
 * puts "Select * from" and the table name in front, so clauses must be added before DoRead. Column
 * names come from [Column] on public properties, and the table name comes from [Table] on the
 * type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Mono.Data.Sqlite;
using System.Text;

namespace ResTransfer.SQL
{
    public class SelectSql : SqlClient
    {
        public SelectSql(StringBuilder command)
        {
            CommandStr = command;
        }

        public SelectSql Where(string queryString)
        {
            if (!string.IsNullOrEmpty(queryString))
            {
                CommandStr.Append(" Where ");
                CommandStr.Append(queryString);
            }
            
            return this;
        }

        public SelectSql OrderBy(string orderBy)
        {
            if (!string.IsNullOrEmpty(orderBy))
            {
                CommandStr.Append(" Order by ");
                CommandStr.Append(orderBy);
            }
            return this;
        }

        /// <summary>
        /// T needs [Table], since First throws otherwise, and a public parameterless constructor.
        /// Example: Where("id=3").OrderBy("time") followed by DoRead gives "Select * from T Where
        /// id=3 Order by time".
        /// </summary>
        public List<T> DoRead<T>() where T : class
        {
            var entityType = typeof(T);
            var tableAttr = (Table)entityType.GetCustomAttributes(typeof(Table), false).First();
            
            CommandStr.Insert(0, "Select * from " + tableAttr.table);
            SqliteDataReader reader = SqlClient.Instance.ExecuteQuery(CommandStr.ToString());
            List<T> ret = new List<T>();
            while (reader.Read())
            {
                T t = System.Activator.CreateInstance<T>();
                foreach (PropertyInfo prop in entityType.GetProperties())
                {
                    var colAttr = (Column)prop.GetCustomAttributes(typeof(Column), false).FirstOrDefault();
                    if (colAttr != null)
                    {
                        string column = colAttr.column;
                        int index = reader.GetOrdinal(column);
                        if (index >= 0)
                        {
                            // int, bool and DateTime use typed getters. Any other property type is
                            // read with GetString, so it must accept a string.
                            if (prop.PropertyType == typeof(int))
                            {
                                prop.SetValue(t, reader.GetInt32(index), null);
                            }
                            else if (prop.PropertyType == typeof(bool))
                            {
                                prop.SetValue(t, reader.GetBoolean(index), null);
                            }
                            else if (prop.PropertyType == typeof(DateTime))
                            {
                                prop.SetValue(t, reader.GetDateTime(index), null);
                            }
                            else
                            {
                                prop.SetValue(t, reader.GetString(index), null);
                            }
                        }
                    }
                }
                ret.Add(t);
            }
            return ret;
        }
    }
}
