using UnityEngine;

namespace Common
{
    /// <summary>
    /// One component of type T in the scene: the existing one, else one made on a new GameObject.
    /// </summary>
    public class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject gameObj = new GameObject("(singleton) " + typeof(T).Name);
                        _instance = gameObj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
