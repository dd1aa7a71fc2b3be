using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Photo frames: their list is read once from ThirdPlugins/PhotoFrame/pfconfig.json at start.
    /// </summary>
    public static class ImageFrameHelper
    {
        public static void Init()
        {
            JArray frames = DataUtil.ReadJsons("ThirdPlugins/PhotoFrame/pfconfig.json");
            if (frames == null || frames.Count == 0)
            {
                Debug.LogError("## Uni Output ## cls:ImageFrameHelper func:Init info: no photo frames in pfconfig.json");
            }
        }
    }
}
