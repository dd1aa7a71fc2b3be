/*
 * Obsolete component whose check ignores its argument and always returns false; includeChild is
 * not read here.
 */
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    [System.Obsolete("Please don't use this.")]
    public class InputIgnoreDeactivate : MonoBehaviour
    {
        public bool includeChild = true;

        static public bool IsIgnoreDeactivateObj(Transform tran)
        {
            return false;
        }
    }
}
