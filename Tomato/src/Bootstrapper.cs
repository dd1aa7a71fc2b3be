using Tomato.Modularity;

namespace Tomato
{
    /// <summary>
    /// Starts the module system: Run builds the catalog and initializes its modules.
    /// </summary>
    public abstract class Bootstrapper
    {
        protected IModuleCatalog ModuleCatalog { get; set; }

        public abstract void Run();

        protected abstract IModuleCatalog CreateModuleCatalog();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected abstract void InitializeModules();
    }
}
