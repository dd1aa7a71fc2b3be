using System;

namespace DynamicDepend
{
    /// <summary>
    /// Tells who listens that plug-in assemblies were imported (AssemblyMgr.AddAssembly of a folder).
    /// </summary>
    public static class PluginImportUtil
    {
        public static Action AfterImportAction;
    }
}
