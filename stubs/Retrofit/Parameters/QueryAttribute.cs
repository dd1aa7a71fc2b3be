// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the argument is sent as name=value in the query string.
using System;

namespace Retrofit.Parameters
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class QueryAttribute : Attribute
    {
        public QueryAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
