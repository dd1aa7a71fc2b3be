using System.Collections.Generic;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// One node of a scene: its build string, the object built from it and the ids of the resources
    /// it depends on. A scene's root node holds the scene's infos and every node of the scene.
    /// </summary>
    public class SceneNodeDescriptor
    {
        public string Guid { get; set; }

        public SceneNodeType Type { get; set; }

        public string BuildParam { get; set; }

        /// <summary>
        /// Guid of the node whose object this node's object hangs under; empty for the root's.
        /// </summary>
        public string Parent { get; set; }

        public List<string> ResourceIDs { get; set; }

        public Dictionary<string, string> Infos { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public float Progress { get; internal set; }

        [Newtonsoft.Json.JsonIgnore]
        public GameObject RealObject { get; set; }

        public List<SceneNodeDescriptor> SceneNodes { get; private set; }

        public SceneNodeDescriptor()
        {
            Guid = System.Guid.NewGuid().ToString();
            Parent = string.Empty;
            ResourceIDs = new List<string>();
            Infos = new Dictionary<string, string>();
            SceneNodes = new List<SceneNodeDescriptor>();
        }

        /// <summary>
        /// The info's value, or an empty string when it is not set.
        /// </summary>
        public string GetInfo(string key)
        {
            string value;
            return key != null && Infos.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>
        /// The node with this guid among this node's nodes, or null.
        /// </summary>
        public SceneNodeDescriptor GetSceneNode(string guid)
        {
            return SceneNodes.Find(node => node.Guid == guid);
        }
    }
}
