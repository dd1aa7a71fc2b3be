using System.Collections.Generic;

namespace Tomato.Modularity
{
    /// <summary>
    /// A catalog entry: the module's name, its type's assembly-qualified name, when it starts and
    /// the names of the modules it depends on.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, string moduleType)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; private set; }

        public string ModuleType { get; private set; }

        public InitializationMode InitializationMode { get; set; }

        public List<string> DependsOn { get; } = new List<string>();

        public List<string> ModuleEvents { get; } = new List<string>();
    }
}
