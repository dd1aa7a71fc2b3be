/*
 * Holds one SQLite connection behind a lazily created singleton and turns classes tagged with
 * [Table] and [Column] into CREATE TABLE, INSERT, SELECT, UPDATE and DELETE text. Each builder
 * method starts a new StringBuilder, writes the start of the statement into it and hands that same
 * buffer to a builder object. TableSql, InsertSql and SelectSql run the finished text through
 * Instance. Init must run before any statement executes, and CloseConnection undoes it so that
 * Init can open a connection again.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;

namespace ResTransfer.SQL
{
    public class SqlClient
    {
        #region variable

        private static SqlClient instance = null;
        /// <summary>
        /// Lock taken by ExecuteCommand around creating and running a command.
        /// </summary>
        private static object locker = new object();

        private SqliteConnection dbConnection;
        private SqliteCommand dbCommand;
        /// <summary>
        /// The last reader returned by ExecuteQuery, kept so CloseConnection can close it.
        /// </summary>
        private SqliteDataReader dataReader;

        /// <summary>
        /// Set by Init and cleared by CloseConnection. While it is true, Init does nothing, even
        /// for a different path.
        /// </summary>
        private bool isDbOpen;

        /// <summary>
        /// Statement being built. Each builder method replaces it with a new StringBuilder, so a
        /// builder taken earlier keeps its own text.
        /// </summary>
        protected StringBuilder CommandStr = new StringBuilder();
        protected string Params = "";
        protected string QueryString = "";
        protected string OrderByString = "";
        #endregion

        #region method
        public static SqlClient Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SqlClient();
                }
                return instance;
            }
        }

        /// <summary>
        /// Opens the database named by GetSqlDb once. Exceptions from opening reach the caller and
        /// leave isDbOpen false.
        /// </summary>
        public void Init(string dbPath, string dbName)
        {
            try
            {
                if (!isDbOpen)
                {
                    dbConnection = new SqliteConnection(GetSqlDb(dbPath, dbName));
                    dbConnection.Close();
                    dbConnection.Open();
                    isDbOpen = true;
                }              
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public bool GetIsInit()
        {
            return isDbOpen;
        }

        /// <summary>
        /// Example: a class with [Column("id")] int and [Column("name")] string gives "CREATE TABLE
        /// IF NOT EXISTS T (id INTEGER,name TEXT)". Repeated column names make Dictionary.Add
        /// throw. At least one [Column] property is needed, because otherwise the Remove below
        /// takes off the "(" instead of a trailing comma.
        /// </summary>
        public TableSql CreateTable<T>() where T : class
        {
            var entityType = typeof(T);

            var tableCreate = new Dictionary<string, string>();

            var tableAttr = (Table)entityType.GetCustomAttributes(typeof(Table), false).First();

            foreach (PropertyInfo prop in entityType.GetProperties())
            {
                var colAttr = (Column)prop.GetCustomAttributes(typeof(Column), false).FirstOrDefault();
                if (colAttr != null)
                {
                    tableCreate.Add(colAttr.column, GetColTypeByType(prop.PropertyType));
                }
            }
            CommandStr = new StringBuilder();
            CommandStr.Append("CREATE TABLE IF NOT EXISTS ");
            CommandStr.Append(tableAttr.table);
            CommandStr.Append(" (");
            foreach (var row in tableCreate)
            {
                CommandStr.Append(row.Key);
                CommandStr.Append(" ");
                CommandStr.Append(row.Value);
                CommandStr.Append(",");  
            }
            CommandStr.Remove(CommandStr.Length - 1, 1);
            CommandStr.Append(")");

            return new TableSql(CommandStr);
        }

        /// <summary>
        /// Reads attributes from the runtime type of model. Every value is written as a quoted text
        /// literal with single quotes doubled, so it's becomes 'it''s'. bool is written as 1 or 0,
        /// and DateTime as yyyy-MM-dd HH:mm:ss.fff. A null value in any other property type makes
        /// ToString throw.
        /// </summary>
        public InsertSql Insert<T>(T model) where T : class
        {
            var entityType = model.GetType();

            var tableColInsert = new Dictionary<string, string>();

            var tableAttr = (Table)entityType.GetCustomAttributes(typeof(Table), false).First();

            foreach (PropertyInfo prop in entityType.GetProperties())
            {
                var colAttr = (Column)prop.GetCustomAttributes(typeof(Column), false).FirstOrDefault();
                if (colAttr != null)
                {
                    string value = "";
                    if (prop.PropertyType == typeof(DateTime))
                    {
                        DateTime dateTime = (DateTime)prop.GetValue(model, null);
                        value = dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    }
                    else if (prop.PropertyType == typeof(bool))
                    {
                        value = (bool)prop.GetValue(model, null)?"1":"0";
                    }
                    else
                    {
                        value = prop.GetValue(model, null).ToString();               
                    }
                    tableColInsert.Add(colAttr.column, value.Replace("'", "''"));
                }
            }

            CommandStr = new StringBuilder();
            CommandStr.Append("INSERT INTO ");
            CommandStr.Append(tableAttr.table);
            CommandStr.Append("(");
            foreach (var row in tableColInsert)
            {
                CommandStr.Append(row.Key);
                CommandStr.Append(",");
            }
            CommandStr.Remove(CommandStr.Length - 1, 1);
            CommandStr.Append(") values('");
            foreach (var row in tableColInsert)
            {
                CommandStr.Append(row.Value);
                CommandStr.Append("','");
            }
            // The values loop leaves a trailing "','". Removing two characters keeps the closing
            // quote, so values 1 and x end as values('1','x').
            CommandStr.Remove(CommandStr.Length - 2, 2);
            CommandStr.Append(")");

            return new InsertSql(CommandStr);
        }
        
        /// <summary>
        /// Only starts an empty buffer; SelectSql.DoRead adds the SELECT part when it runs.
        /// </summary>
        public SelectSql Select()
        {
            CommandStr = new StringBuilder();

            return new SelectSql(CommandStr);
        }

        public UpdateSql Update<T>()
        {
            var entityType = typeof(T);
            var tableAttr = (Table)entityType.GetCustomAttributes(typeof(Table), false).First();

            CommandStr = new StringBuilder();
            CommandStr.Append("Update ");
            CommandStr.Append(tableAttr.table);
            return new UpdateSql(CommandStr);
        }

        public DeleteSql Delete<T>()
        {
            var entityType = typeof(T);
            var tableAttr = (Table)entityType.GetCustomAttributes(typeof(Table), false).First();

            CommandStr = new StringBuilder();
            CommandStr.Append("Delete from ");
            CommandStr.Append(tableAttr.table);

            return new DeleteSql(CommandStr);
        }
        
        /// <summary>
        /// Needs Init first. The reader is returned open and kept in dataReader for
        /// CloseConnection.
        /// </summary>
        public SqliteDataReader ExecuteQuery(string queryString)
        {
            try
            {
                dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandText = queryString;
                dataReader = dbCommand.ExecuteReader();
                return dataReader;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void ExecuteCommand(string command)
        {
            try
            {
                lock(locker)
                {
                    dbCommand = dbConnection.CreateCommand();
                    dbCommand.CommandText = command;
                    dbCommand.ExecuteNonQuery();
                }     
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cancels the last command, then closes the last reader and the connection. It clears
        /// isDbOpen so a later Init opens a new connection; until then, executing a statement finds
        /// no connection.
        /// </summary>
        public void CloseConnection()
        {
            if (dbCommand != null)
            {
                dbCommand.Cancel();
            }       
            dbCommand = null;
            if (dataReader != null)
            {
                dataReader.Close();
            }           
            dataReader = null;
            if (dbConnection != null)
            {
                dbConnection.Close();
            }           
            dbConnection = null;

            isDbOpen = false;
            CommandStr = null;
        }
        #endregion
        
        #region utils   
        //vrlife.db
        private string GetSqlDb(string dbPath, string dbName)
        {
            // A null or empty name falls back to vrlife. dbPath is joined without a separator, so
            // it must end with one: "db/" with a null name gives "data source=db/vrlife.db", or
            // "URI=file:db/vrlife.db" on Android.
            if (string.IsNullOrEmpty(dbName))
            {
                dbName = "vrlife";
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                return "URI=file:" + dbPath + dbName + ".db";
            }

            return "data source=" + dbPath + dbName + ".db";
        }

        #endregion

        #region type util
        /// <summary>
        /// bool maps to INTEGER, which fits the 1 or 0 that Insert writes, and float maps to REAL.
        /// Every other type, DateTime and string included, is stored as TEXT.
        /// </summary>
        protected string GetColTypeByType(Type type)
        {
            if (type == typeof(int) || type == typeof(bool))
            {
                return ColType.INTEGER.ToString();
            }
            if (type == typeof(float))
            {
                return ColType.REAL.ToString();
            }
            return ColType.TEXT.ToString();
        }

        #endregion

    }
}
