// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the route of an interface method: its HTTP method and its path under the adapter's base URL.
using System;

namespace Retrofit.Methods
{
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class MethodAttribute : Attribute
    {
        protected MethodAttribute(Method method, string path)
        {
            Method = method;
            Path = path;
        }

        public Method Method { get; private set; }
        public string Path { get; private set; }
    }
}
