namespace Tomato.Properties
{
    /// <summary>
    /// Where a module catalog reads its configuration from; StaticModuleCatalog reads none.
    /// </summary>
    public interface IConfigurationStore
    {
    }
}
