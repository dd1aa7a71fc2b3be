using DynamicSkyComponent;
using EmojiPanelComponent;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Page video backgrounds: gives the backdrop manager its prefab from the "dynamicsky" bundle.
    /// </summary>
    public static class VideoBgPageManger
    {
        public static void Init()
        {
            GameObject prefab = AssetBundleLoader.Instance.LoadAseets<GameObject>(VideoBackGroundManager.AB_EXTERNALMODEL, "VideoBg");
            VideoBackGroundManager.Instance.Init(prefab);
        }
    }
}
