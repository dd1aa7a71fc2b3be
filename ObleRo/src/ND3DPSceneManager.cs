using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using SceneMgr;

namespace ObleRo
{
    /// <summary>
    /// Links each file and page instance to the scene that holds its nodes.
    /// </summary>
    public class ND3DPSceneManager
    {
        private static ND3DPSceneManager instance = null;
        private static object locker = new object();

        private readonly Dictionary<BaseInstance, Scene> dicInstanceScenes = new Dictionary<BaseInstance, Scene>();

        public static ND3DPSceneManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ND3DPSceneManager();
                        }
                    }
                }
                return instance;
            }
        }

        private ND3DPSceneManager()
        {
        }

        /// <summary>
        /// A later scene for the same instance replaces the earlier one.
        /// </summary>
        public void AddInstanceScene(BaseInstance instance, Scene scene)
        {
            if (instance != null && scene != null)
            {
                lock (dicInstanceScenes)
                {
                    dicInstanceScenes[instance] = scene;
                }
            }
        }

        public void RemoveInstanceScene(BaseInstance instance)
        {
            if (instance != null)
            {
                lock (dicInstanceScenes)
                {
                    dicInstanceScenes.Remove(instance);
                }
            }
        }

        public bool ContainInstanceScene(BaseInstance instance)
        {
            return GetInstanceScene(instance) != null;
        }

        /// <summary>
        /// The instance's scene, or null when it has none.
        /// </summary>
        public Scene GetInstanceScene(BaseInstance instance)
        {
            Scene scene = null;
            if (instance != null)
            {
                lock (dicInstanceScenes)
                {
                    dicInstanceScenes.TryGetValue(instance, out scene);
                }
            }
            return scene;
        }
    }
}
