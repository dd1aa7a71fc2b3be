// Stand-in for Unity's engine (UnityEngine.dll): scenes are builders registered with EngineLoop.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        internal sealed class Loaded
        {
            public string name;
            public int buildIndex;
            public int handle;
        }

        internal static readonly List<KeyValuePair<string, Action>> s_Registered = new List<KeyValuePair<string, Action>>();
        internal static readonly List<Loaded> s_Loaded = new List<Loaded>();
        private static int s_NextHandle;

        internal static int ActiveHandle { get; private set; }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(ActiveHandle); }

        public static Scene GetSceneByPath(string scenePath)
        {
            Loaded s = s_Loaded.FirstOrDefault(l => l.name == scenePath);
            return new Scene(s == null ? -1 : s.handle);
        }

        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(s_Registered.FindIndex(s => s.Key == sceneName), mode, sceneName);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return LoadSceneAsync(sceneBuildIndex, mode, "#" + sceneBuildIndex);
        }

        private static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode, string label)
        {
            if (index < 0 || index >= s_Registered.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            EngineLoop.s_PendingLoads.Add(() =>
            {
                if (!op.allowSceneActivation)
                {
                    op.SetProgress(0.9f);
                    return false;
                }
                LoadNow(index, mode);
                op.SetDone();
                return true;
            });
            return op;
        }

        // A single load destroys every object not kept by DontDestroyOnLoad, then builds the scene.
        internal static void LoadNow(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.s_All.ToArray())
                    if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy)
                        go.DestroyNow();
                s_Loaded.Clear();
            }
            Loaded scene = new Loaded { name = s_Registered[index].Key, buildIndex = index, handle = ++s_NextHandle };
            s_Loaded.Add(scene);
            int active = ActiveHandle;
            ActiveHandle = scene.handle;
            s_Registered[index].Value();
            if (mode == LoadSceneMode.Additive && s_Loaded.Any(s => s.handle == active))
                ActiveHandle = active;
            if (sceneLoaded != null)
                sceneLoaded(new Scene(scene.handle), mode);
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            ActiveHandle = 0;
            sceneLoaded = null;
        }
    }
}
