/*
 * Attribute naming the table column a property maps to for SqlClient and SelectSql.
 */
using System;

namespace ResTransfer.SQL
{
    public sealed class Column : System.Attribute
    {
        public readonly string column;

        public Column(string column)
        {
            this.column = column;
        }
    }
}
