/*
 * Shows a cursor style, SizeAll by default, while the pointer is over the object, using the
 * required PPTMouseEventHandler's enter, exit and drag events. Enter enqueues a cursor entry bound
 * to this object, and exit dequeues by style. Drag begin and end only toggle a flag that is read
 * when the cursor manager asks about UI.
 */
using EltaTix.CursorSystem;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    [RequireComponent(typeof(PPTMouseEventHandler))]
    public class ItemMouseCursor : MonoBehaviour
    {
        /// <summary>
        /// Static, so one assignment changes the style for every instance. Exit dequeues by the
        /// value current at that moment, so changing it between enter and exit removes entries of
        /// the new style.
        /// </summary>
        public static CursorStyle MouseOverCursorStyle = CursorStyle.SizeAll;

        private bool _isMouseEnterObj = false;
        private bool _isDrag = false;

        /// <summary>
        /// The flags are reset here because a disable during hover or drag would otherwise leave
        /// them set.
        /// </summary>
        protected virtual void OnEnable()
        {
            _isMouseEnterObj = false;
            _isDrag = false;

            PPTMouseEventHandler handle = GetComponent<PPTMouseEventHandler>();
            handle.onEnterAction += OnMouseEnterObject;
            handle.onExitAction += OnMouseExitObject;
            handle.onBeginDragAction += OnBeginDragObject;
            handle.onEndDragAction += OnEndDragObject;

        }

        protected virtual void OnDisable()
        {
            PPTMouseEventHandler handle = GetComponent<PPTMouseEventHandler>();
            handle.onEnterAction -= OnMouseEnterObject;
            handle.onExitAction -= OnMouseExitObject;
            handle.onBeginDragAction -= OnBeginDragObject;
            handle.onEndDragAction -= OnEndDragObject;

        }

        protected virtual void OnMouseEnterObject(PointerEventData eventData)
        {
            ShowControlCursor();
            _isMouseEnterObj = true;
        }

        protected virtual void OnMouseExitObject(PointerEventData eventData)
        {
           HideControlCursor();
            _isMouseEnterObj = false;
        }

        protected virtual void OnBeginDragObject(PointerEventData eventData)
        {
            _isDrag = true;
        }

        protected virtual void OnEndDragObject(PointerEventData eventData)
        {
            _isDrag = false;
        }

        protected virtual void ShowControlCursor()
        {
            CursorManager.Enqueue(new CursorInfo()
            {
                cursorStyle = MouseOverCursorStyle,
                bindObj = this.gameObject,
                enterUIAction = OnMouseEnterUI
            });
        }

        protected virtual void HideControlCursor()
        {
            CursorManager.Dequeue(MouseOverCursorStyle);
        }

        /// <summary>
        /// Example: entered and not dragging gives Arrow and true; during a drag, or before
        /// entering, it gives Normal and false.
        /// </summary>
        private bool OnMouseEnterUI(out CursorStyle cursorStyle)
        {
            cursorStyle = CursorStyle.Normal;
            if (_isMouseEnterObj && !_isDrag)
            {
                cursorStyle = CursorStyle.Arrow;
                return true;
            }
            return false;
        }
    }
}
