using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace PriviZo.PPTSceneModule
{
    /// <summary>
    /// A theme scene found on disk, and while it is shown, its scene's id and object.
    /// </summary>
    public class ItemScene
    {
        public ItemSceneData ItemSceneData;
        public string SceneID;
        public GameObject ItemSceneGObj;

        /// <summary>
        /// Reads scenePath's SceneInfo.json; the scene's Folder is the name of scenePath's folder.
        /// </summary>
        public void Parse(string scenePath)
        {
            var json = File.ReadAllText(Path.Combine(scenePath, SceneConstStr.SceneInfoFileName));
            ItemSceneData = JsonConvert.DeserializeObject<ItemSceneData>(json);
            if (ItemSceneData != null)
            {
                ItemSceneData.Folder = Path.GetFileName(scenePath.TrimEnd('/', '\\'));
            }
        }
    }
}
