using UnityEngine;

namespace SylaTec
{
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {

    #region Fields

    /// <summary>
    /// This is one static per closed type T, so each subclass has its own instance.
    /// </summary>
    static T _instance;
    static object _singletonLock = new object();

    #endregion

    #region Properties

    public static T Instance {
        get {
            // Unity's null check also treats a destroyed instance as missing, which triggers a new
            // lookup.
            if (_instance == null) {
                lock (_singletonLock) {
                    T[] instances = FindObjectsOfType(typeof(T)) as T[];
                    // With more than one instance in the scene, the getter returns null and caches
                    // nothing, so it searches again on every call.
                    if (instances.Length > 1) {
                        if (Application.isEditor)
                            Debug.LogWarning("MonoSingleton<T>.Instance: Only 1 singleton instance can exist in the scene. Null will be returned.");

                        return default(T);
                    }

                    if (instances.Length == 0) {
                        // this is a little hacky and ensures that both the class and the gameobject will have the same name with a postfix of
                        // singleton for easy identification in the editor
                        var obj = new GameObject();
                        // If no instance exists, one is created on a new, named GameObject.
                        _instance = obj.AddComponent<T>();
                        obj.name = "(singleton) " + typeof(T);
                    } else {
                        _instance = instances[0];
                    }
                }
            }

            return _instance;
        }
    }

    #endregion

}
}
