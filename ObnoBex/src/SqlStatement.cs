using System.Collections.Generic;

namespace ObnoBex
{
    /// <summary>
    /// A statement built by SqlClient; Where and SetParamValue append their text as given.
    /// </summary>
    public class SqlStatement
    {
        private readonly SqlClient m_Client;
        private readonly List<object> m_Values;
        private string m_Sql;

        internal SqlStatement(SqlClient client, string sql, List<object> values)
        {
            m_Client = client;
            m_Sql = sql;
            m_Values = values ?? new List<object>();
        }

        public SqlStatement SetParamValue(string updateParams)
        {
            if (!string.IsNullOrEmpty(updateParams))
            {
                m_Sql += " SET " + updateParams;
            }
            return this;
        }

        public SqlStatement Where(string queryString)
        {
            if (!string.IsNullOrEmpty(queryString))
            {
                m_Sql += " WHERE " + queryString;
            }
            return this;
        }

        /// <summary>
        /// Appends "column = value" with the value passed as a parameter; a second call joins
        /// with AND.
        /// </summary>
        public SqlStatement Where(string column, object value)
        {
            m_Values.Add(value);
            m_Sql += (m_Sql.Contains(" WHERE ") ? " AND " : " WHERE ") + column + " = @p" + (m_Values.Count - 1);
            return this;
        }

        public void DoCommandSync()
        {
            m_Client.Flush();
            m_Client.Execute(m_Sql, m_Values);
        }

        public void DoCommandAsync()
        {
            m_Client.Enqueue(m_Sql, m_Values);
        }

        public List<T> DoRead<T>() where T : class
        {
            return m_Client.Read<T>(m_Sql, m_Values);
        }
    }
}
