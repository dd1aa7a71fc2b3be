using System;

namespace ObnoBex
{
    /// <summary>
    /// Names the column a property is stored in; properties without it are not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class Column : Attribute
    {
        public readonly string column;

        public Column(string column)
        {
            this.column = column;
        }
    }
}
