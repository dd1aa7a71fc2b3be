using System;

namespace ObnoBex
{
    /// <summary>
    /// Names the table a row class is stored in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class Table : Attribute
    {
        public readonly string table;

        public Table(string table)
        {
            this.table = table;
        }
    }
}
