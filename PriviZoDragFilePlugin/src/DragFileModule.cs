/*
 * Registers a module that is not loaded on demand. Its initialization points the extend-file data
 * module at the dragfile.ab bundle under StreamingAssets.
 */
using System.IO;
using PriviZo.ExtendFileData;
using Tomato.Modularity;
using UnityEngine;

namespace PriviZo.DragFilePlugin
{
    [Module(ModuleName = "DragFilePlugin", OnDemand = false)]
    public class DragFileModule : IModule
    {
        public void Initialize(object parameter)
        {
            ExtendFileDataModule.Initialize(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/DragFile/dragfile.ab"));
        }
    }
}
