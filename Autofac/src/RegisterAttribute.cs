using System;

namespace Autofac
{
    /// <summary>
    /// Marks a class for DependencyInjection.Init: registered as itself and its interfaces, or only
    /// as As; keyed by Key when one is given; one shared instance when Singleton.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class RegisterAttribute : Attribute
    {
        public bool Singleton { get; set; }

        public Type As { get; set; }

        public string Key { get; set; }
    }
}
