using System;
using System.Collections.Generic;
using System.IO;
using PriviZo.PPTSceneModule;
using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// A set of scene nodes under one root object. Nodes of a new scene are built as they are
    /// created; the nodes of a scene read from a package are built when its Mode is set to LOAD.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Where a scene theme's 3D scene lies under StreamingAssets: its additive parts' config.json
        /// and bundles, in the folder named like the theme's.
        /// </summary>
        private const string ThemeScenesFolder = "PPTScene/Additive";

        private LoadMode mode = LoadMode.NONE;
        private bool unloaded = false;

        public SceneNodeDescriptor Root { get; private set; }

        /// <summary>
        /// The scene's id, which is its root node's guid.
        /// </summary>
        public string SceneID
        {
            get { return Root.Guid; }
        }

        /// <summary>
        /// The resource the scene was made from, kept with the root's infos.
        /// </summary>
        public string ResID
        {
            get { return Root.GetInfo("ResID"); }
            set { Root.Infos["ResID"] = value; }
        }

        /// <summary>
        /// Raised once the nodes of a loaded scene are built, with false when any of them failed.
        /// </summary>
        public event Action<Scene, bool> LoadSceneFinishedEvent;

        public Scene()
            : this(new SceneNodeDescriptor())
        {
            mode = LoadMode.LOAD;
        }

        internal Scene(SceneNodeDescriptor root)
        {
            Root = root;
            Root.RealObject = new GameObject("Scene" + root.Guid);
        }

        public LoadMode Mode
        {
            get { return mode; }
            set
            {
                // Only the first switch to LOAD builds the nodes.
                if (mode != LoadMode.LOAD && value == LoadMode.LOAD)
                {
                    mode = value;
                    Build();
                }
            }
        }

        public void SetInfo(string key, string value)
        {
            Root.Infos[key] = value;
        }

        /// <summary>
        /// Builds a node from its build string (or from data, as the custom type factory takes it)
        /// under parent, else under the scene's root. The node is returned even when its object
        /// could not be built; it is kept in the scene only when it was. A scene theme's node
        /// (ProjectData) is built over the frames that follow, the others at once.
        /// </summary>
        public SceneNodeDescriptor CreateSceneNode(string buildParam, SceneNodeType type, Action<SceneNodeDescriptor, bool> loadFinished = null,
            Action<SceneNodeDescriptor> loadProgress = null, SceneNodeDescriptor parent = null, object data = null)
        {
            SceneNodeDescriptor node = new SceneNodeDescriptor();
            node.Type = type;
            node.BuildParam = buildParam;
            node.Parent = parent != null ? parent.Guid : string.Empty;
            BuildNode(node, data, loadProgress, success =>
            {
                if (success)
                {
                    Root.SceneNodes.Add(node);
                    PlaceNode(node);
                }
                if (loadFinished != null)
                {
                    loadFinished(node, success);
                }
            });
            return node;
        }

        /// <summary>
        /// Deletes the node whose object this is, with the nodes under it, and destroys the object.
        /// </summary>
        public void DeleteSceneNode(GameObject gameObject)
        {
            SceneNodeDescriptor node = Root.SceneNodes.Find(item => item.RealObject == gameObject);
            if (node != null)
            {
                List<string> guids = new List<string> { node.Guid };
                for (int i = 0; i < Root.SceneNodes.Count; i++)
                {
                    if (guids.Contains(Root.SceneNodes[i].Parent))
                    {
                        guids.Add(Root.SceneNodes[i].Guid);
                    }
                }
                Root.SceneNodes.RemoveAll(item => guids.Contains(item.Guid));
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        /// <summary>
        /// Hangs the child node's object under the parent node's object, and records it so a saved
        /// scene builds it there again.
        /// </summary>
        public void SetHierarchy(GameObject parent, GameObject child)
        {
            SceneNodeDescriptor parentNode = Root.SceneNodes.Find(item => item.RealObject == parent);
            SceneNodeDescriptor childNode = Root.SceneNodes.Find(item => item.RealObject == child);
            if (parentNode != null && childNode != null)
            {
                childNode.Parent = parentNode.Guid;
                PlaceNode(childNode);
            }
        }

        /// <summary>
        /// Unloads what the scene loaded: destroys its nodes' objects and releases the scene theme a
        /// node loaded. A theme still loading is destroyed when it arrives, and its node not added.
        /// </summary>
        public void Unload()
        {
            unloaded = true;
            for (int i = 0; i < Root.SceneNodes.Count; i++)
            {
                SceneNodeDescriptor node = Root.SceneNodes[i];
                if (node.RealObject != null)
                {
                    UnityEngine.Object.Destroy(node.RealObject);
                    node.RealObject = null;
                }
                if (node.Type == SceneNodeType.ProjectData)
                {
                    AdditivePPTSceneController.Instance.Release();
                }
            }
        }

        /// <summary>
        /// Writes each built node's current build string and resource ids into its descriptor.
        /// </summary>
        internal void Refresh()
        {
            for (int i = 0; i < Root.SceneNodes.Count; i++)
            {
                SceneNodeDescriptor node = Root.SceneNodes[i];
                if (node.Type == SceneNodeType.NONE && node.RealObject != null)
                {
                    node.BuildParam = CalsaVo.CalsaVo.Instance.GetBuildParam(node.RealObject);
                    node.ResourceIDs = new List<string>(CalsaVo.CalsaVo.Instance.GetDependResourceIDs(node.RealObject));
                }
            }
        }

        private void Build()
        {
            List<SceneNodeDescriptor> nodes = new List<SceneNodeDescriptor>(Root.SceneNodes);
            List<SceneNodeDescriptor> failed = new List<SceneNodeDescriptor>();
            int pending = nodes.Count;
            if (pending == 0)
            {
                BuildFinished(failed);
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                SceneNodeDescriptor node = nodes[i];
                BuildNode(node, null, null, success =>
                {
                    if (!success)
                    {
                        LogHelper.LogError(string.Format("Scene {0} node {1} build fail {2}", SceneID, node.Guid, node.BuildParam));
                        failed.Add(node);
                    }
                    if (--pending == 0)
                    {
                        BuildFinished(failed);
                    }
                });
            }
        }

        private void BuildFinished(List<SceneNodeDescriptor> failed)
        {
            // Nodes that failed are left out, so the objects of the others are placed as saved.
            Root.SceneNodes.RemoveAll(failed.Contains);
            Root.SceneNodes.ForEach(PlaceNode);
            if (LoadSceneFinishedEvent != null)
            {
                LoadSceneFinishedEvent(this, failed.Count == 0);
            }
        }

        private void BuildNode(SceneNodeDescriptor node, object data, Action<SceneNodeDescriptor> loadProgress, Action<bool> finished)
        {
            // A sound node has no object; its build string is read by whoever plays it.
            if (node.Type == SceneNodeType.SOUND)
            {
                finished(true);
                return;
            }
            if (node.Type == SceneNodeType.ProjectData)
            {
                BuildSceneTheme(node, loadProgress, finished);
                return;
            }
            bool success = false;
            CalsaVo.CalsaVo.Instance.Load(node.BuildParam, (isSuccess, gameObject) =>
            {
                success = isSuccess;
                node.RealObject = gameObject;
            }, progress =>
            {
                node.Progress = progress;
                if (loadProgress != null)
                {
                    loadProgress(node);
                }
            }, data);
            finished(success);
        }

        /// <summary>
        /// Loads the 3D scene of the scene theme whose Guid is the node's build string, through the
        /// additive scene loader: its parts come under one root, the node's object. A theme that is
        /// not registered or has no scene fails at once.
        /// </summary>
        private void BuildSceneTheme(SceneNodeDescriptor node, Action<SceneNodeDescriptor> loadProgress, Action<bool> finished)
        {
            ItemScene itemScene = PPTSceneManager.Instance.GetSceneByDataGuid(node.BuildParam);
            string path = itemScene == null ? null : Path.Combine(Path.Combine(Application.streamingAssetsPath, ThemeScenesFolder), itemScene.ItemSceneData.Folder);
            if (path == null || !File.Exists(Path.Combine(path, "config.json")))
            {
                LogHelper.LogError(string.Format("Scene {0} scene theme {1} has no scene", SceneID, node.BuildParam));
                finished(false);
                return;
            }
            // The theme shown before goes.
            AdditivePPTSceneController.Instance.Release();
            AdditivePPTSceneController.Instance.CreateScene(path, gameObject =>
            {
                if (unloaded)
                {
                    UnityEngine.Object.Destroy(gameObject);
                    return;
                }
                node.RealObject = gameObject;
                node.Progress = 1;
                if (loadProgress != null)
                {
                    loadProgress(node);
                }
                finished(true);
            });
        }

        private void PlaceNode(SceneNodeDescriptor node)
        {
            if (node.RealObject != null)
            {
                SceneNodeDescriptor parent = Root.GetSceneNode(node.Parent);
                GameObject parentObject = parent != null && parent.RealObject != null ? parent.RealObject : Root.RealObject;
                node.RealObject.transform.SetParent(parentObject.transform, false);
            }
        }
    }
}
