using UnityEngine;

namespace FrameworkCore
{
    /// <summary>
    /// Frees the framework's windows: FrameworkUIManager closes a window through it.
    /// </summary>
    public class FrameworkUIResourceManager
    {
        private static FrameworkUIResourceManager _instance;
        public static FrameworkUIResourceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FrameworkUIResourceManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Windows are loaded through GarreLor.ResFactory, so nothing is held here between scenes.
        /// </summary>
        public void Init()
        {
        }

        public void Destroy(GameObject go)
        {
            Object.Destroy(go);
        }
    }
}
