/*
 * Loads at startup rather than on demand, pointing the media component singleton at the Media
 * folder under Unity's streaming assets.
 */
namespace PriviZo.MediaComponentPlugin
{
    using System.IO;
    using Tomato.Modularity;
    using UnityEngine;

    [ModuleAttribute(ModuleName = "3DPPT_MEDIA_PLUGIN", OnDemand = false)]
    public class MediaModule : IModule
    {
        public void Initialize(object parameter)
        {
            MediaComponent.MediaModule.Instance.Initialize(Path.Combine(Application.streamingAssetsPath,"ThirdPlugins/Media/"));
        }
    }
}
