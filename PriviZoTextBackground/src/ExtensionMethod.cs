/*
 * Helpers on Unity Transform and GameObject for finding a named descendant and for getting or
 * adding a component. TextBackground uses FindDeepChildComponent to reach the slicer control
 * inside an instantiated background model.
 */
using UnityEngine;
namespace PriviZo.TextBackground
{
    internal static class ExtensionMethod
    {
        /// <summary>
        /// Checks direct children with Transform.Find first, then searches each child's subtree
        /// depth-first in child order and returns the first match, or null. When includeInactive is
        /// false, inactive children and their subtrees are skipped during the recursion, but a
        /// direct child found by Find is returned even if it is inactive.
        /// </summary>
        public static Transform FindDeepChild(this Transform target,string childName,bool includeInactive=true)
        {
            Transform _child=null;
            _child = target.Find(childName);
            if(_child==null)
            {
                foreach(Transform child in target)
                {
                    if(!includeInactive && !child.gameObject.activeSelf)
                    {
                        continue;
                    }

                    _child = FindDeepChild(child,childName,includeInactive);
                    if(_child!=null)
                        return _child;
                }
            }
            return _child;
        }


        public static T FindDeepChildComponent<T>(this Transform target,string childName,bool includeInactive=true)
            where T:Component
        {
            Transform child=FindDeepChild(target,childName,includeInactive);
            if(child!=null)
                return child.gameObject.GetComponent<T>();
            return null;
        }

        /// <summary>
        /// Returns the existing component of type T and adds one only when none is found.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject obj)
            where T : Component
        {
            T t = obj.GetComponent<T>();
            if (t == null)
            {
                t = obj.AddComponent<T>();
            }
            return t;
        }
        public static T GetOrAddComponent<T>(this Transform tran)
            where T : Component
        {
            T t = tran.GetComponent<T>();
            if (t == null)
            {
                t =tran.gameObject. AddComponent<T>();
            }
            return t;
        }
        public static T AddComponent<T>(this Transform tran)
            where T : Component
        {
            return tran.gameObject.AddComponent<T>();
        }
    }
}
