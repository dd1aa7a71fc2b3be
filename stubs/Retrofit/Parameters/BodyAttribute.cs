// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the argument, converted by the adapter's converter, is the request body.
using System;

namespace Retrofit.Parameters
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class BodyAttribute : Attribute
    {
    }
}
