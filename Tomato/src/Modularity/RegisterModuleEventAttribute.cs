using System;

namespace Tomato.Modularity
{
    /// <summary>
    /// Names an event type a module class takes part in; the catalog records it on ModuleInfo.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class RegisterModuleEventAttribute : Attribute
    {
        public Type EventType { get; set; }
    }
}
