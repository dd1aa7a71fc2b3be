// Stand-in for Unity's engine (UnityEngine.dll): a loaded scene, named by its handle.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        private SceneManager.Loaded Data
        {
            get
            {
                int handle = m_Handle;
                return SceneManager.s_Loaded.FirstOrDefault(s => s.handle == handle);
            }
        }

        public string name { get { return Data == null ? null : Data.name; } }

        public string path { get { return Data == null ? "" : Data.name; } }

        public int buildIndex { get { return Data == null ? -1 : Data.buildIndex; } }

        public bool isLoaded { get { return Data != null; } }

        public bool IsValid() { return Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            int handle = m_Handle;
            return GameObject.s_All.Where(go => go.transform.m_Parent == null && !go.m_DontDestroy && go.m_Scene == handle).ToArray();
        }
    }
}
