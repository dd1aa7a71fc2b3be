using System;
using System.Collections.Generic;
using System.Linq;

namespace Tomato.Modularity
{
    /// <summary>
    /// Holds the modules a derived catalog finds in InnerLoad and orders them by their
    /// dependencies.
    /// </summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();
        private bool _loaded;

        public IEnumerable<ModuleInfo> Modules
        {
            get { return _modules; }
        }

        /// <summary>
        /// Fills the catalog once; later calls do nothing.
        /// </summary>
        public void Load()
        {
            if (_loaded)
                return;
            _loaded = true;
            InnerLoad();
        }

        protected virtual void InnerLoad()
        {
        }

        public void AddModule(ModuleInfo moduleInfo)
        {
            _modules.Add(moduleInfo);
        }

        /// <summary>
        /// The given modules with every module they depend on, each after its dependencies.
        /// Throws when a dependency is not in the catalog or depends back on the module.
        /// </summary>
        public IEnumerable<ModuleInfo> CompleteListWithDependencies(IEnumerable<ModuleInfo> modules)
        {
            var result = new List<ModuleInfo>();
            foreach (var module in modules)
            {
                AddWithDependencies(module, result, new List<ModuleInfo>());
            }
            return result;
        }

        private void AddWithDependencies(ModuleInfo module, List<ModuleInfo> result, List<ModuleInfo> path)
        {
            if (result.Contains(module))
                return;
            if (path.Contains(module))
                throw new InvalidOperationException(string.Format("Module {0} depends on itself through its dependencies.", module.ModuleName));
            path.Add(module);
            foreach (var name in module.DependsOn)
            {
                var dependency = _modules.FirstOrDefault(m => m.ModuleName == name);
                if (dependency == null)
                    throw new InvalidOperationException(string.Format("Module {0} depends on {1}, which is not in the catalog.", module.ModuleName, name));
                AddWithDependencies(dependency, result, path);
            }
            path.Remove(module);
            result.Add(module);
        }
    }
}
