/*
 * Declares the WordCloudPlugin module, loaded eagerly rather than on demand, with an empty
 * initializer.
 */
using Tomato.Modularity;

namespace PriviZo.WordCloudPlugin
{
    [Module(ModuleName = "WordCloudPlugin", OnDemand = false)]
    public class WordCloudModule : IModule
    {
        public void Initialize(object parameter)
        {
        }
    }
}
