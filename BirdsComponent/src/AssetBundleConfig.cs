/*
 * Static paths and names for the bird AssetBundles, which are read from the ABAssets folder under
 * StreamingAssets and carry the .assetbundle suffix.
 */
using UnityEngine;
namespace BirdsComponent {
    public class AssetBundleConfig {
        public static string ASSETBUNDLE_PATH = Application.streamingAssetsPath + "/ABAssets/";
        public static string APPLICATION_PATH = Application.dataPath + "/";
        /// <summary>
        /// Drops the trailing "Assets/" that dataPath has in the editor, which leaves the project
        /// folder.
        /// </summary>
        public static string PROJECT_PATH = APPLICATION_PATH.Substring(0, APPLICATION_PATH.Length - 7);
        //导出的包中文件
        public static string ASSETBUNDLE_FILENAM = "ABAssets";
        //导出的assetbundle文件后缀
        public static string SUFFIX = ".assetbundle";

        public static string DynamicResPath = "Assets/DynamicRes/";
    }
}
