namespace Tomato.Modularity
{
    public enum InitializationMode
    {
        // Initialized when the module manager runs.
        WhenAvailable,
        // Initialized only when loaded by name.
        OnDemand
    }
}
