namespace Tomato.Modularity
{
    public interface IModuleManager
    {
        /// <summary>
        /// Initializes every module that is not OnDemand, in dependency order.
        /// </summary>
        void Run();

        /// <summary>
        /// Initializes the named module after its dependencies; throws when no module has the name.
        /// </summary>
        void LoadModule(string moduleName, object parameter);
    }
}
