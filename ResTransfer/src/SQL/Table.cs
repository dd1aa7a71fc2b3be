/*
 * Attribute naming the table an entity class is stored in.
 */
using System;

namespace ResTransfer.SQL
{
    public sealed class Table : System.Attribute
    {
        public readonly string table;

        public Table(string table)
        {
            this.table = table;
        }
    }
}
