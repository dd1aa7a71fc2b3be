using System.Collections.Generic;

namespace PriviZo.PPTSceneModule
{
    /// <summary>
    /// A theme scene's SceneInfo.json. Files without Version name their pictures in Cover, Preview
    /// and Icons and the scene in Name; versioned ones in PreviewDict and NameDict.
    /// </summary>
    public class ItemSceneData
    {
        public string Guid;
        public string Name;
        public string Folder;
        public string LoadType;
        public string Version;
        public string Cover;
        public string Preview;
        public List<string> Icons = new List<string>();
        public Dictionary<string, string> PreviewDict;
        public Dictionary<string, string> NameDict;
        public List<string> Effects = new List<string>();
        public List<string> Tags = new List<string>();
    }
}
