/*
 * Gives each MonoBehaviour subclass one lazily obtained instance. The first access searches the
 * scene and adopts a single match. When none exists it creates a new object named after the type,
 * and when several exist it returns null.
 */
using UnityEngine;

namespace PriviZo.Model
{
    /// <summary>
    /// MonoSingletonBase class is Definition of a singletonMono instance
    /// </summary>
    internal class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        /// <summary>
        /// Each closed generic type has its own field, so every T gets its own instance.
        /// </summary>
        private static T _instance;
        public static T Instance
        {
            get
            {
                lock (_singletonLock)
                {
                    // A destroyed instance compares equal to null through Unity's operator, so it
                    // is replaced on the next access.
                    if (_instance == null)
                    {
                        var instances = FindObjectsOfType(typeof(T)) as T[];

                        if (instances.Length > 1)
                        {
                            if (Application.isEditor)
                            {
                                Debug.LogWarning("MonoSingleton<T>.Instance: Only 1 singleton instance can exist in the scene. Null will be returned.");
                            }
                            // Nothing is cached in this case, so every later access searches
                            // again.
                            return null;
                        }
                        else if (instances.Length == 0)
                        {
                            // The new object is named "(singleton) " followed by the type name.
                            GameObject new_gameObject = new GameObject();
                            _instance = new_gameObject.AddComponent<T>();
                            new_gameObject.name = "(singleton) " + typeof(T);
                        }
                        else
                        {
                            _instance = instances[0];
                        }
                    }
                    return _instance;
                }
            }
        }
        private static object _singletonLock = new object();

    }
} // PriviZo namespace
