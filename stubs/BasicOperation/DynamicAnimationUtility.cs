// Stand-in for BasicOperation (the editor's operation library): stopping and playing the animators under objects.
using UnityEngine;

namespace BasicOperation
{
    public static class DynamicAnimationUtility
    {
        public static void StopAnimation(GameObject[] roots)
        {
            SetAnimatorsEnabled(roots, false);
        }

        public static void PlayAnimation(GameObject[] roots)
        {
            SetAnimatorsEnabled(roots, true);
        }

        private static void SetAnimatorsEnabled(GameObject[] roots, bool enabled)
        {
            foreach (GameObject root in roots)
            {
                if (root == null)
                    continue;
                foreach (Animator animator in root.GetComponentsInChildren<Animator>(true))
                    animator.enabled = enabled;
            }
        }
    }
}
