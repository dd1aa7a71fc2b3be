using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace ObnoBex
{
    /// <summary>
    /// One SQLite database file ("&lt;dbPath&gt;&lt;dbName&gt;.db") mapped to row classes through
    /// [Table] and [Column]. Asynchronous commands run one after another in the order given;
    /// synchronous commands, reads and closing wait for them first.
    /// </summary>
    public class SqlClient
    {
        private static SqlClient m_Instance;

        public static SqlClient Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new SqlClient();
                }
                return m_Instance;
            }
        }

        private readonly object m_DbLock = new object();
        private readonly object m_QueueLock = new object();
        private System.Threading.Tasks.Task m_Pending = System.Threading.Tasks.Task.FromResult(0);
        private SqliteConnection m_Connection;
        private string m_DbFile;

        /// <summary>
        /// Opens the database; an empty name means "FileSources". Opening another file closes the
        /// one before.
        /// </summary>
        public void Init(string dbPath, string dbName)
        {
            string dbFile = dbPath + (string.IsNullOrEmpty(dbName) ? "FileSources" : dbName) + ".db";
            if (m_Connection != null && m_DbFile == dbFile)
            {
                return;
            }
            CloseConnection();
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(dbFile)));
            m_Connection = new SqliteConnection("Data Source=" + dbFile + ";Version=3");
            m_Connection.Open();
            m_DbFile = dbFile;
        }

        public SqlStatement CreateTable<T>() where T : class
        {
            IEnumerable<string> columns = GetColumns(typeof(T)).Select(o => o.Key.column + " " + GetColType(o.Value.PropertyType));
            return new SqlStatement(this, "CREATE TABLE IF NOT EXISTS " + GetTable(typeof(T)) + " (" + string.Join(",", columns.ToArray()) + ")", null);
        }

        /// <summary>
        /// Every mapped property is passed as a parameter: DateTime as "yyyy-MM-dd HH:mm:ss.fff",
        /// bool as 1 or 0.
        /// </summary>
        public SqlStatement Insert<T>(T model) where T : class
        {
            List<KeyValuePair<Column, PropertyInfo>> columns = GetColumns(model.GetType());
            List<object> values = new List<object>();
            foreach (KeyValuePair<Column, PropertyInfo> col in columns)
            {
                object value = col.Value.GetValue(model, null);
                if (value is DateTime)
                {
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff");
                }
                else if (value is bool)
                {
                    value = (bool)value ? 1 : 0;
                }
                values.Add(value);
            }
            string names = string.Join(",", columns.Select(o => o.Key.column).ToArray());
            string holders = string.Join(",", Enumerable.Range(0, values.Count).Select(i => "@p" + i).ToArray());
            return new SqlStatement(this, "INSERT INTO " + GetTable(model.GetType()) + " (" + names + ") VALUES (" + holders + ")", values);
        }

        public SqlStatement Select()
        {
            return new SqlStatement(this, "", null);
        }

        public SqlStatement Update<T>()
        {
            return new SqlStatement(this, "UPDATE " + GetTable(typeof(T)), null);
        }

        public SqlStatement Delete<T>()
        {
            return new SqlStatement(this, "DELETE FROM " + GetTable(typeof(T)), null);
        }

        public void CloseConnection()
        {
            Flush();
            lock (m_DbLock)
            {
                if (m_Connection != null)
                {
                    m_Connection.Close();
                    m_Connection = null;
                    m_DbFile = null;
                }
            }
        }

        internal void Enqueue(string sql, List<object> values)
        {
            lock (m_QueueLock)
            {
                m_Pending = m_Pending.ContinueWith(t =>
                {
                    try
                    {
                        Execute(sql, values);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError("SQL failed: " + sql + " " + ex.Message);
                    }
                });
            }
        }

        internal void Execute(string sql, List<object> values)
        {
            lock (m_DbLock)
            {
                using (SqliteCommand cmd = CreateCommand(sql, values))
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }

        internal List<T> Read<T>(string clauses, List<object> values) where T : class
        {
            Flush();
            List<KeyValuePair<Column, PropertyInfo>> columns = GetColumns(typeof(T));
            List<T> rows = new List<T>();
            lock (m_DbLock)
            {
                using (SqliteCommand cmd = CreateCommand("SELECT * FROM " + GetTable(typeof(T)) + clauses, values))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T row = Activator.CreateInstance<T>();
                        foreach (KeyValuePair<Column, PropertyInfo> col in columns)
                        {
                            object value = reader[col.Key.column];
                            if (value != null && value != DBNull.Value)
                            {
                                col.Value.SetValue(row, ToPropertyValue(value, col.Value.PropertyType), null);
                            }
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        internal void Flush()
        {
            System.Threading.Tasks.Task pending;
            lock (m_QueueLock)
            {
                pending = m_Pending;
            }
            pending.Wait();
        }

        private SqliteCommand CreateCommand(string sql, List<object> values)
        {
            if (m_Connection == null)
            {
                throw new InvalidOperationException("SqlClient is not initialised");
            }
            SqliteCommand cmd = m_Connection.CreateCommand();
            cmd.CommandText = sql;
            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i] ?? DBNull.Value));
                }
            }
            return cmd;
        }

        private static object ToPropertyValue(object value, Type type)
        {
            if (type == typeof(DateTime))
            {
                return value is DateTime ? value : DateTime.Parse(Convert.ToString(value), System.Globalization.CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                return Convert.ToInt64(value) != 0;
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string GetTable(Type type)
        {
            return ((Table)type.GetCustomAttributes(typeof(Table), false).First()).table;
        }

        private static List<KeyValuePair<Column, PropertyInfo>> GetColumns(Type type)
        {
            List<KeyValuePair<Column, PropertyInfo>> columns = new List<KeyValuePair<Column, PropertyInfo>>();
            foreach (PropertyInfo prop in type.GetProperties())
            {
                Column col = (Column)prop.GetCustomAttributes(typeof(Column), false).FirstOrDefault();
                if (col != null)
                {
                    columns.Add(new KeyValuePair<Column, PropertyInfo>(col, prop));
                }
            }
            return columns;
        }

        private static string GetColType(Type type)
        {
            if (type == typeof(int) || type == typeof(bool))
            {
                return "INTEGER";
            }
            if (type == typeof(float))
            {
                return "REAL";
            }
            return "TEXT";
        }
    }
}
