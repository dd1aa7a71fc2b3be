// Stand-in for BasicOperation (the editor's operation library): putting an object and everything below it on a layer.
using UnityEngine;

namespace BasicOperation
{
    public static class GameObjectExtensions
    {
        public static void SetLayerForEntireHierarchy(this GameObject target, int layer)
        {
            if (target == null)
                return;
            foreach (Transform child in target.GetComponentsInChildren<Transform>(true))
                child.gameObject.layer = layer;
        }
    }
}
