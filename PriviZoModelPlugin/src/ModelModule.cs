/*
 * Initializes an AssimpComponent with the path of an asset bundle under Unity's streaming assets
 * folder when the module initializes; the parameter is ignored.
 */
namespace PriviZo.ModelPlugin
{
    using Tomato.Modularity;
    using PriviZo.AssimpTriLib;
    using UnityEngine;
    using System.IO;
    [Module(OnDemand = false, ModuleName = "3DPPT_Model3DPlugin")]
    public class ModelModule : IModule
    {
        public void Initialize(object parameter)
        {
            new AssimpComponent().Initialize(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DModel/assimp.ab"));
        }
    }
}
