using UnityEngine;

namespace EmojiPanelComponent
{
    public class AssetBundleConfig {
        public static string ASSETBUNDLE_PATH = Application.streamingAssetsPath + "/ABAssets/";
        //导出的包中文件
        public static string ASSETBUNDLE_FILENAM = "ABAssets";
        //导出的assetbundle文件后缀
        public static string SUFFIX = ".assetbundle";
    }
}
