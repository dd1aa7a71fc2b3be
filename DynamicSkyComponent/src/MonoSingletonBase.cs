using DynamicSkyComponent;
using UnityEngine;

namespace DynamicSkyComponent
{
    public class MonoSingletonBase<T> : MonoBehaviour
        where T : MonoBehaviour
    {
        static private readonly object _singletonLock = new object();
        static private T _instance;

        static public T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_singletonLock)
                    {
                        T[] instances = FindObjectsOfType(typeof(T)) as T[];
                        if (instances.Length > 1)
                        {
                            #if UNITY_EDITOR
                            if (Application.isEditor)
                                Debug.LogWarning("MonoSingleton<T>.Instance: Only 1 singleton instance can exist in the scene. Null will be returned.");
                            #endif
                            return null;
                        }
                        else if (instances.Length == 0)
                        {
                            GameObject gameObj = new GameObject();
                            _instance = gameObj.AddComponent<T>();
                            gameObj.name = "(singleton) " + typeof(T).ToString();
                        }
                        else 
                            _instance = instances[0];
                    }
                }
                return _instance;
            }
        }
    }
}
