namespace Tomato.Modularity
{
    /// <summary>
    /// A plug-in module; the module manager creates it and calls Initialize once.
    /// </summary>
    public interface IModule
    {
        void Initialize(object parameter);
    }
}
