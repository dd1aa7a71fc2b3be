using System;

namespace Tomato.Modularity
{
    /// <summary>
    /// Names a module class for the catalog. OnDemand modules start only when loaded by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }

        public bool OnDemand { get; set; }
    }
}
