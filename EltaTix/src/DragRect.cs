/*
 * Turns the shared MouseManager's left-button events into a simple press, drag and click state
 * machine, reported through the public callback fields. OnEnable subscribes four event types to
 * OnMouseEvent, and OnDisable removes the same four. A press starts a gesture only when the
 * pointer is not over UI. Each later move or drag event either begins or continues the drag.
 * Release ends the gesture as a drag end or a click. The start point recorded on press is passed
 * to every callback until release.
 */
using Autofac;
using SylaTec;
using PriviZo.InputEvent;
using UnityEngine;

namespace EltaTix
{ 
    internal sealed class DragRect : MonoBehaviour
    {
        /// <summary>
        /// 鼠标键按下时的回调
        /// </summary>
        public System.Action<Vector2> onMouseDown;
        /// <summary>
        /// 开始进行拖动时的回调
        /// </summary>
        public System.Action<Vector2, Vector2> onBeginDrag;
        /// <summary>
        /// 进行拖动时的回调
        /// </summary>
        public System.Action<Vector2, Vector2> onDrag;
        /// <summary>
        /// 拖动结束时的回调
        /// </summary>
        public System.Action<Vector2, Vector2> onEndDrag;
        /// <summary>
        /// 鼠标键点击
        /// </summary>
        public System.Action<Vector2> onMouseClick;

        /// <summary>
        /// The position at the press that started the current gesture. Every drag callback and the
        /// click callback receive it until the next accepted press.
        /// </summary>
        private Vector2 _startPoint = Vector2.zero;
        private bool _isDraging = false;
        private bool _isMouseDown = false;

        private bool _isSupportTouch = false;

        /// <summary>
        /// Clears the gesture flags, so a release that was missed while the component was disabled
        /// cannot leave a drag half-open.
        /// </summary>
        void OnEnable()
        {
            _isDraging = false;
            _isMouseDown = false;

            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseLeftButtonDown, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseLeftButtonUp, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseMove, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseDrag, EMouseKey.Left, OnMouseEvent);

            // Set to true only for touch-capable devices that are not on Windows.
            _isSupportTouch = Input.touchSupported && !(PlatformUtility.IsWindows);
        }

        void OnDisable()
        {
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseLeftButtonDown, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseLeftButtonUp, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseMove, EMouseKey.Left, OnMouseEvent);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseDrag, EMouseKey.Left, OnMouseEvent);
        }

        /// <summary>
        /// Handles press, move, drag and release events in turn. Example: a press at (10,10), a
        /// move to (12,10), another move to (30,10) and a release at (30,10) fire
        /// onMouseDown(10,10), onBeginDrag((10,10),(12,10)), onDrag((10,10),(30,10)) and
        /// onEndDrag((10,10),(30,10)). There is no distance threshold, so even a one-pixel move
        /// turns a click into a drag.
        /// </summary>
        void OnMouseEvent(MouseManager.ResonseInfo eventinfo)
        {
            //按下
            if (eventinfo.eventtype == EMouseEvent.MouseLeftButtonDown)
            {
                // A second down event while the button is already held is ignored, so the start
                // point stays at the first press.
                if (!_isMouseDown)//没有按下，如果按下了已经处理过了
                {
                    // The hover flag is read from the container on each press. A press over UI
                    // never sets _isMouseDown, so the whole gesture, including its release, is
                    // ignored.
                    if (!DependencyInjection.Container.Resolve<EnterAndExitUI>().mouseHoverUI)
                    {
                        _isMouseDown = true;
                        _startPoint = eventinfo.curPostion;
                        if (onMouseDown != null)
                        {
                            onMouseDown(_startPoint);
                        }
                    }
                }
            }
            //拖动
            else if (eventinfo.eventtype == EMouseEvent.MouseDrag || eventinfo.eventtype == EMouseEvent.MouseMove)
            {
                // Moves without an accepted press are ignored, and plain MouseMove counts the same
                // as MouseDrag.
                if (_isMouseDown)
                {
                    if (_isDraging)
                    {
                        if (onDrag != null)
                        {
                            onDrag(_startPoint, eventinfo.curPostion);
                        }
                    }
                    else
                    {
                        // The first move only begins the drag. onDrag starts with the next event.
                        _isDraging = true;
                        if (onBeginDrag != null)
                        {
                            onBeginDrag(_startPoint, eventinfo.curPostion);
                        }
                    }
                }
            }
            //抬起
            else if (eventinfo.eventtype == EMouseEvent.MouseLeftButtonUp)
            {
                if (_isMouseDown)
                {
                    if (_isDraging)
                    {
                        if (onEndDrag != null)
                        {
                            onEndDrag(_startPoint, eventinfo.curPostion);
                        }
                    }
                    else
                    {
                        if (onMouseClick != null)
                        {
                            onMouseClick(_startPoint);
                        }
                    }
                    // Both flags reset only after a press was accepted, which gets the handler
                    // ready for the next gesture.
                    _isDraging = false;
                    _isMouseDown = false;
                }
            }
        }
    }
}
