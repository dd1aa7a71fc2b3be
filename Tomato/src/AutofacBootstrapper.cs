using System;
using Autofac;
using Tomato.Modularity;

namespace Tomato
{
    /// <summary>
    /// Bootstrapper on an Autofac container that holds the catalog's module types.
    /// </summary>
    public abstract class AutofacBootstrapper : Bootstrapper
    {
        public ILifetimeScope Container { get; private set; }

        /// <summary>
        /// Catalog first, then the container of its module types, then ConfigureModuleCatalog
        /// (which may use the container), then the modules start.
        /// </summary>
        public override void Run()
        {
            ModuleCatalog = CreateModuleCatalog();
            ModuleCatalog.Load();
            Container = CreateContainer();
            ConfigureModuleCatalog();
            InitializeModules();
        }

        private IContainer CreateContainer()
        {
            var builder = new ContainerBuilder();
            foreach (var module in ModuleCatalog.Modules)
            {
                builder.RegisterType(Type.GetType(module.ModuleType, true));
            }
            return builder.Build();
        }

        /// <summary>
        /// A built container takes no more registrations, so the instance goes into a scope nested
        /// in it that becomes the Container. It is keyed by name unless the name is empty; when not
        /// a singleton the container does not dispose it.
        /// </summary>
        protected void RegisterInstance<T>(T instance, Type type, string name, bool registerAsSingleton) where T : class
        {
            Container = Container.BeginLifetimeScope(builder =>
            {
                var registration = builder.RegisterInstance(instance);
                if (string.IsNullOrEmpty(name))
                    registration.As(type);
                else
                    registration.Keyed(name, type);
                if (!registerAsSingleton)
                    registration.ExternallyOwned();
            });
        }

        protected override void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }
    }
}
