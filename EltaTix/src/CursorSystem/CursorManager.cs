using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix.CursorSystem
{
    /// <summary>
    /// 光标管理: keeps the requested cursors and shows the one of highest priority; among equal
    /// priorities the latest request wins. Over UI, a request's enterUIAction may name another
    /// style. A request whose bound object is destroyed drops out.
    /// </summary>
    public static class CursorManager
    {
        private static readonly List<CursorInfo> _cursorInfos = new List<CursorInfo>();
        private static CursorStyle _currentStyle = CursorStyle.Undefined;

        // Refreshes every frame, since whether the pointer is over UI changes without a request.
        private class CursorUpdater : MonoBehaviour
        {
            private void Update()
            {
                Refresh();
            }
        }

        public static void Init()
        {
            _cursorInfos.Clear();
            _currentStyle = CursorStyle.Undefined;
            if (Object.FindObjectOfType<CursorUpdater>() == null)
                new GameObject("CursorManager").AddComponent<CursorUpdater>();
            Refresh();
        }

        // A request for the same style and object replaces the earlier one.
        public static void Enqueue(CursorInfo cursorInfo)
        {
            _cursorInfos.RemoveAll(info => info.cursorStyle == cursorInfo.cursorStyle && info.bindObj == cursorInfo.bindObj);
            _cursorInfos.Add(cursorInfo);
            Refresh();
        }

        // Removes every request of the style.
        public static void Dequeue(CursorStyle cursorStyle)
        {
            _cursorInfos.RemoveAll(info => info.cursorStyle == cursorStyle);
            Refresh();
        }

        private static void Refresh()
        {
            _cursorInfos.RemoveAll(info => info.bindObj == null && !ReferenceEquals(info.bindObj, null));
            CursorStyle style = CursorStyle.Normal;
            int index = -1;
            for (int i = 0; i < _cursorInfos.Count; i++)
            {
                if (index < 0 || _cursorInfos[i].priority >= _cursorInfos[index].priority)
                    index = i;
            }
            if (index >= 0)
            {
                CursorInfo top = _cursorInfos[index];
                style = top.cursorStyle;
                CursorStyle uiStyle;
                if (top.enterUIAction != null && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject() && top.enterUIAction(out uiStyle))
                    style = uiStyle;
            }
            if (style != _currentStyle)
            {
                _currentStyle = style;
                // The engine stand-in draws no cursor; the system cursor is asked for.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }
    }
}
