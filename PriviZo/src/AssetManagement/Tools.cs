using PriviZo.ItemCut;
using UnityEngine;

namespace PriviZo.AssetManagement
{
    public static class Tools
    {
        /// <summary>
        /// Returns the object's component of type T, adding one when it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            return go.GetOrAddComponent<T>();
        }
    }
}
