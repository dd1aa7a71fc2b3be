using System;
using System.Collections.Generic;
using System.Linq;
using Tomato.Modularity;

namespace RenleNix.TomatoModule
{
    /// <summary>
    /// Initializes catalog modules, each at most once and after the modules it depends on.
    /// </summary>
    public class StaticLoadModuleManager : IModuleManager
    {
        private readonly StaticLoadModuleInitializer _initializer;
        private readonly IModuleCatalog _catalog;
        private readonly HashSet<ModuleInfo> _initialized = new HashSet<ModuleInfo>();

        public StaticLoadModuleManager(StaticLoadModuleInitializer initializer, IModuleCatalog catalog)
        {
            _initializer = initializer;
            _catalog = catalog;
        }

        public void Run()
        {
            var modules = _catalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable);
            Initialize(_catalog.CompleteListWithDependencies(modules), null);
        }

        public void LoadModule(string moduleName, object parameter)
        {
            var module = _catalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (module == null)
                throw new ArgumentException(string.Format("Module {0} is not in the module catalog.", moduleName), "moduleName");
            Initialize(_catalog.CompleteListWithDependencies(new[] { module }), parameter);
        }

        private void Initialize(IEnumerable<ModuleInfo> modules, object parameter)
        {
            foreach (var module in modules)
            {
                if (_initialized.Add(module))
                    _initializer.Initialize(module, parameter);
            }
        }
    }
}
