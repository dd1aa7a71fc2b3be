/*
 * Builds the module catalog by reflection. InnerLoad scans the assemblies loaded in the current
 * AppDomain, and each type marked with ModuleAttribute becomes a ModuleInfo registered through
 * AddModule. A module's name and on-demand flag come from ModuleAttribute, its dependency names
 * from ModuleDependencyAttribute, and its event names from RegisterModuleEventAttribute.
 * Assemblies whose types only partly load still contribute the types that did load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tomato.Properties;
using Tomato.Modularity;
namespace RenleNix.TomatoModule
{
    public class StaticModuleCatalog : ModuleCatalog
    {
        public IConfigurationStore Store { get; set; }
        public StaticModuleCatalog()
        {
        }

        /// <summary>
        /// The scan covers only the assemblies already loaded in AppDomain.CurrentDomain when the
        /// catalog loads. A module type in an assembly loaded later is not in the catalog.
        /// </summary>
        protected override void InnerLoad()
        {
            this.EnsureModulesDiscovered(AppDomain.CurrentDomain.GetAssemblies());
        }

        /// <summary>
        /// Each module type contributes one module. Its name, dependencies, events and
        /// on-demand flag all come from attributes on that type.
        /// </summary>
        private void EnsureModulesDiscovered(Assembly[] assemblies)
        {

            foreach(var assembly in assemblies)
            {
                // Every type carrying ModuleAttribute counts, as the plug-ins share one assembly here.
                foreach(Type moduleType in GetLoadableTypes(assembly).Where(t => Attribute.IsDefined(t, typeof(ModuleAttribute))))
                {
                    var moduleAttribute = (ModuleAttribute)Attribute.GetCustomAttribute(moduleType, typeof(ModuleAttribute));
                    var dependencies = this.GetDependencies(moduleType);
                    // The module type is recorded by its assembly-qualified name. OnDemand true
                    // maps to InitializationMode.OnDemand, and anything else maps to
                    // WhenAvailable.
                    ModuleInfo moduleInfo = new ModuleInfo(moduleAttribute.ModuleName, moduleType.AssemblyQualifiedName) {
                        InitializationMode = moduleAttribute.OnDemand ? InitializationMode.OnDemand : InitializationMode.WhenAvailable
                    };
                    moduleInfo.ModuleEvents.AddRange(this.GetModuleEvents(moduleType));
                    moduleInfo.DependsOn.AddRange(dependencies.ToArray<string>());
                    this.AddModule(moduleInfo);
                }
            }
        }
        /// <summary>
        /// Converts each event attribute's EventType to its string form. Attributes whose EventType
        /// is null contribute nothing.
        /// </summary>
        private IList<string> GetModuleEvents(Type type)
        {
            IList<string> events = new List<string>();
            foreach(RegisterModuleEventAttribute attr in Attribute.GetCustomAttributes(type, typeof(RegisterModuleEventAttribute)))
            {
                if(attr.EventType != null)
                {
                    events.Add(attr.EventType.ToString());
                }
            }
            return events;
        }

        /// <summary>
        /// Collects ModuleName from each ModuleDependencyAttribute on the type, as given, in the
        /// order reflection returns the attributes.
        /// </summary>
        private IList<string> GetDependencies(Type type)
        {
            IList<string> dependencies = new List<string>();
            foreach(ModuleDependencyAttribute attr in Attribute.GetCustomAttributes(type, typeof(ModuleDependencyAttribute)))
            {
                dependencies.Add(attr.ModuleName);
            }

            return dependencies;
        }

        /// <summary>
        /// Reports the first type in the assembly that carries ModuleAttribute, together with that
        /// attribute. If there is none, it returns false and both outputs stay null.
        /// </summary>
        private bool GetModuleAttribute(Assembly assembly, out ModuleAttribute moduleAttribute, out Type moduleType)
        {
            moduleAttribute = null;
            moduleType = null;

            try
            {
                foreach(Type type in GetLoadableTypes(assembly))
                {
                    if(Attribute.IsDefined(type, typeof(ModuleAttribute)))
                    {
                        moduleAttribute = (ModuleAttribute)Attribute.GetCustomAttribute(type, typeof(ModuleAttribute));
                        moduleType = type;
                        return true;
                    }
                }
            }
            catch(ReflectionTypeLoadException)
            {
                throw new Exception(String.Format("load assembly Types error, assembly name : {0}",assembly.FullName));
            }
            return false;
        }
        /// <summary>
        /// GetTypes throws ReflectionTypeLoadException when some types cannot load. The exception's
        /// Types array then holds null for those types, so only the non-null entries are returned.
        /// </summary>
        static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch(ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
