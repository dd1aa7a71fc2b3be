// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the argument replaces {name} in the method's path.
using System;

namespace Retrofit.Parameters
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class PathAttribute : Attribute
    {
        public PathAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
