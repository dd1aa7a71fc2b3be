// Stand-in for BasicOperation (the editor's operation library): finding a child anywhere below an object.
using UnityEngine;

namespace BasicOperation
{
    public static class GameObjectExtension
    {
        // The first object named childName below target, depth first; inactive ones only when includeInactive.
        public static Transform FindDeepChild(this GameObject target, string childName, bool includeInactive = true)
        {
            foreach (Transform child in target.GetComponentsInChildren<Transform>(includeInactive))
            {
                if (child != target.transform && child.name == childName)
                    return child;
            }
            return null;
        }
    }
}
