using UnityEngine;

namespace EvvoTix.MicroBlog
{
    /// <summary>
    /// Finds the named parts of the micro-blog panels: the depth-first search the panels share.
    /// </summary>
    public static class UIUtility
    {
        public static Transform FindDeepChild(GameObject target, string childName)
        {
            return EmojiPanelComponent.Utils.FindDeepChild(target, childName);
        }

        public static T FindDeepChildComp<T>(GameObject target, string childName) where T : Component
        {
            return EmojiPanelComponent.Utils.FindDeepChildComp<T>(target, childName);
        }
    }
}
