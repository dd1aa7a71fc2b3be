/*
 * Holds one static MouseScrollType value, starting at None, that any code can read or set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    class MouseScrollHelper 
    {
        public static MouseScrollType mouseScrollType = MouseScrollType.None;
        public enum MouseScrollType
        {
            None,
            PageView,
            EditScene,
        }
    }
}
