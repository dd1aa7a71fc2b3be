using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The word-art styles of the panel, read once from Config/WordArt/WordArtConfig.json under
    /// StreamingAssets (a JSON list of WordArtJsonInfo); no file gives no styles.
    /// </summary>
    public static class WordArtConfig
    {
        private static List<WordArtJsonInfo> _wordArtConfigs;

        public static List<WordArtJsonInfo> wordArtConfigs
        {
            get
            {
                if (_wordArtConfigs == null)
                {
                    string path = Path.Combine(Application.streamingAssetsPath, "Config/WordArt/WordArtConfig.json");
                    _wordArtConfigs = File.Exists(path)
                        ? JsonConvert.DeserializeObject<List<WordArtJsonInfo>>(File.ReadAllText(path)) ?? new List<WordArtJsonInfo>()
                        : new List<WordArtJsonInfo>();
                }
                return _wordArtConfigs;
            }
        }
    }
}
