using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tomato.Modularity;

namespace Autofac
{
    /// <summary>
    /// The program's container, built from every [Register] class of the loaded assemblies.
    /// </summary>
    public static class DependencyInjection
    {
        private static ILifetimeScope _container;

        /// <summary>
        /// Built on first use: FileManager's constructor resolves from it before
        /// FileManager.Initialize calls Init. AutofacHelper.Update sets a scope nested in it.
        /// </summary>
        public static ILifetimeScope Container
        {
            get
            {
                if (_container == null)
                {
                    Init();
                }
                return _container;
            }
            internal set { _container = value; }
        }

        /// <summary>
        /// Only the first call builds. Later calls (FileManager.Initialize, RallaTor) keep the
        /// container, so the singletons resolved before stay the ones resolved after.
        /// </summary>
        public static void Init()
        {
            if (_container != null)
                return;
            var builder = new ContainerBuilder();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var type in GetLoadableTypes(assembly))
                {
                    Register(builder, type);
                }
            }
            _container = builder.Build();
        }

        private static void Register(ContainerBuilder builder, Type type)
        {
            var attr = (RegisterAttribute)Attribute.GetCustomAttribute(type, typeof(RegisterAttribute));
            if (attr == null)
            {
                // Module classes are resolved too (EltaTix resolves ImageModule).
                if (Attribute.IsDefined(type, typeof(ModuleAttribute)))
                    builder.RegisterType(type).SingleInstance();
                return;
            }
            var registration = builder.RegisterType(type);
            if (attr.Key != null)
                registration.Keyed(attr.Key, attr.As ?? type);
            else if (attr.As != null)
                registration.As(attr.As);
            else
                registration.AsSelf().AsImplementedInterfaces();
            if (attr.Singleton)
                registration.SingleInstance();
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
