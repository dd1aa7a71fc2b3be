using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EvvoTix
{
    /// <summary>
    /// The settings of this install's package, read once from PackageSetting.json in the streaming
    /// assets; a missing file or entry leaves a setting empty.
    /// </summary>
    public class PackageSettingMgr
    {
        private static PackageSettingMgr _instance;

        public static PackageSettingMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PackageSettingMgr();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The device code the display page shows the web images of.
        /// </summary>
        public string WebImageID { get; private set; }

        private PackageSettingMgr()
        {
            string path = Application.streamingAssetsPath + "/PackageSetting.json";
            JObject setting = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
            WebImageID = (string)setting["WebImageID"] ?? string.Empty;
        }
    }
}
