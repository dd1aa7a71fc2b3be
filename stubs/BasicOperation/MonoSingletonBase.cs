// Stand-in for BasicOperation (the editor's operation library): the one-per-scene component the editor reaches by Instance.
using UnityEngine;

namespace BasicOperation
{
    public class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>
        /// The scene's one T, created on a new GameObject when there is none.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("(singleton) " + typeof(T)).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
