using System;
using Autofac;
using Tomato.Modularity;

namespace RenleNix.TomatoModule
{
    /// <summary>
    /// Creates a module through the bootstrapper's container and initializes it.
    /// </summary>
    public class StaticLoadModuleInitializer
    {
        private readonly ILifetimeScope _container;

        public StaticLoadModuleInitializer(ILifetimeScope container)
        {
            _container = container;
        }

        public void Initialize(ModuleInfo moduleInfo, object parameter)
        {
            var module = (IModule)_container.Resolve(Type.GetType(moduleInfo.ModuleType, true));
            module.Initialize(parameter);
        }
    }
}
