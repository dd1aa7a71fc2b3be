/*
 * Pairs a cursor style with a bound object, a priority and a callback that can supply a style.
 */
using UnityEngine;

namespace EltaTix.CursorSystem
{
    public delegate bool CursorAction(out CursorStyle cursorStyle);

    /// <summary>
    /// 光标信息
    /// </summary>
    public struct CursorInfo
    {
        public CursorStyle cursorStyle;
        public GameObject bindObj;
        public int priority;
        public CursorAction enterUIAction;
    }
}
