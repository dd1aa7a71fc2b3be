/*
 * Extends Unity's standalone input module. After the base module updates its pointer data each
 * frame, that data becomes a simpler per-button event stream sent to MouseManager, alongside
 * keyboard handling and UnityEvent callbacks for hover changes. DealMouseEvent picks at most one
 * mouse button per frame; with no button active it checks the wheel and hover, and with no mouse
 * pointer data the first non-indirect touch. It classifies that input as one EMouseEvent.
 * DispachEvent combines this with the per-button state in m_eMouseEvent to decide which events to
 * send with begin and end flags, so a move or drag is reported as a sequence closed by the
 * release. A button's state is cleared one frame later through m_isResetEvent, which regaining
 * application focus also sets, while DealMouseEnterAndExit compares the left pointer's entered
 * object with last frame's to raise the three callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Serialization;
using UnityEngine.Events;

namespace PriviZo.InputEvent
{   
    /// <summary>
    /// Counting on from Click = 1, Moving is 2 and so on up to Exit at 10. None (0) means nothing
    /// to report this frame and is also the idle state kept in m_eMouseEvent.
    /// </summary>
    public enum EMouseEvent : int
    {
        None = 0,
        Click = 1,
        Moving,
        Draging,
        Scrolling,
        DoubleClick,
        Down,
        Up,
        Enter,
        Hover,
        Exit,
        // Other spellings the editor's callers use for the same events.
        MouseDown = Down, DOWN = Down, MouseLeftButtonDown = Down, Event_OnMouseDown = Down,
        MouseUp = Up, UP = Up, MouseLeftButtonUp = Up, RightClickUp = Up, EME_Up = Up,
        MOUSE_CLICK = Click, onMouseClick = Click, MIDDLECLICK = Click, UpInTarget = Click,
        DCLICK = DoubleClick, MouseDoubleClick = DoubleClick,
        MouseMove = Moving, MouseDrag = Draging,
        MouseScrolling = Scrolling, Scroll = Scrolling, EME_Scrolling = Scrolling, MouseScrollWheel = Scrolling
    }
    /// <summary>
    /// Left, Right and Middle equal the button numbers passed to Input.GetMouseButton and are also
    /// the indexes into m_isResetEvent and m_eMouseEvent; None (-1) marks events that belong to no
    /// button, such as scrolling and hover.
    /// </summary>
    public enum EMouseKey : int
    {
        None = -1,
        Left = 0,
        Right = 1,
        Middle = 2,
        // Other spellings the editor's callers use for the same buttons; enter and exit events
        // carry no button, so All is None.
        All = None,
        // The page list's right-click menu listens for RightClickUp with LeftButton: its right button's release.
        LEFT = Left, MouseLeft = Left, left = Left, LEFT_KEY = Left, Mouse_LeftKey = Left,
        RIGHT = Right, RightMouse = Right, Key_Right = Right, Button1 = Right, LeftButton = Right,
        MIDDLE = Middle, MouseMiddle = Middle, ScrollAxis = Middle, Key_Middle = Middle, Button2 = Middle
    }
}

namespace PriviZo.InputEvent
{
    /// <summary>
    /// Process is the entry point; the rest of the class is per-frame state and the handlers it
    /// calls in order.
    /// </summary>
    public class StandaloneInputModuleEx : StandaloneInputModule
    {

        /// <summary>
        /// Non-generic subclasses so Unity can serialize these events and show them in the
        /// Inspector; MouseEvent passes one object, MouseEventAB the object left and the object
        /// entered.
        /// </summary>
        [System.Serializable]
        public class MouseEvent : UnityEvent<GameObject> { }
        [System.Serializable]
        public class MouseEventAB : UnityEvent<GameObject, GameObject> { }

        /// <summary>
        /// Scroll delta of the latest wheel frame, kept so the closing Scrolling event, sent on the
        /// first frame without wheel movement, still carries the last direction.
        /// </summary>
        Vector2 lastScrollDelta = Vector2.zero;

        /// <summary>
        /// FormerlySerializedAs lets data saved under the name onMouseEnter load into this field;
        /// the other two events do the same.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("onMouseEnter")]
        private MouseEvent _onMouseEnter = new MouseEvent();

        [SerializeField]
        [FormerlySerializedAs("onMouseExit")]
        private MouseEvent _onMouseExit = new MouseEvent();

        [SerializeField]
        [FormerlySerializedAs("onMouseExitAEnterB")]
        private MouseEventAB _onMouseExitAEnterB = new MouseEventAB();
        public MouseEvent onMouseEnter
        {
            get { return _onMouseEnter; }
            set { _onMouseEnter = value; }
        }

        public MouseEvent onMouseExit
        {
            get { return _onMouseExit; }
            set { _onMouseExit = value; }
        }

        public MouseEventAB onMouseExitAEnterB
        {
            get { return _onMouseExitAEnterB; }
            set { _onMouseExitAEnterB = value; }
        }

        /// <summary>
        /// True when the previous frame had wheel movement; lets DealMouseEvent emit one extra
        /// Scrolling event after the wheel stops, which DispachEvent marks as the end.
        /// </summary>
        private bool isMouseScrolling;
        private float lastScrollTime;

        /// <summary>
        /// A set flag makes the next DealMouseEvent return that button's state to None. Clearing
        /// waits a frame because DispachEvent writes the state after it sets the flag, which would
        /// overwrite an immediate reset.
        /// </summary>
        private bool[] m_isResetEvent = new bool[3];

        /// <summary>
        /// Last event dispatched for each button other than Down; None means idle, while Moving or
        /// Draging means a sequence is open and later frames continue it until the release.
        /// </summary>
        private EMouseEvent[] m_eMouseEvent = new EMouseEvent[3];

        /// <summary>
        /// Maps StandaloneInputModule's mouse pointer ids -1, -2 and -3 to buttons; the key picks
        /// the PointerEventData to read and the value the button to poll.
        /// </summary>
        private Dictionary<int, EMouseKey> m_dicMouseKey = new Dictionary<int, EMouseKey>();

        /// <summary>
        /// Time of each button's last click, read by DealMouseDoubleClick; a button has no entry
        /// until its first click.
        /// </summary>
        private Dictionary<EMouseKey, float> m_dicMouseClickTime = new Dictionary<EMouseKey, float>();
        /// <summary>
        /// Largest gap in seconds between two clicks of the same button for the second to count as
        /// a double click.
        /// </summary>
        private const float m_doubleClickCalcTime = 0.3f;

        protected override void Awake()
        {
            base.Awake();

            m_dicMouseKey.Add(-1, EMouseKey.Left);
            m_dicMouseKey.Add(-2, EMouseKey.Right);
            m_dicMouseKey.Add(-3, EMouseKey.Middle);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }


        public override void Process()
        {
            // The base call runs first so the pointer data read below reflects this frame's
            // raycasts and button changes.
            base.Process();

            // One try covers all three steps, so an exception in any of them is dropped and the
            // steps after it are skipped for this frame only.
            try
            {
                DealMouseEvent();
                KeyboardManager.Instance.DealKeyboardEvent();
                DealMouseEnterAndExit();
            }
            catch(System.Exception)
            {
			}
        }

        /// <summary>
        /// Object the left pointer had entered last frame; _prevHasEnterObject remembers whether
        /// there was one, because Unity's == reports a destroyed GameObject as null.
        /// </summary>
        private GameObject _prevEnterObject;
        private bool _prevHasEnterObject;

        /// <summary>
        /// Compares the left mouse pointer's pointerEnter with last frame's: nothing to something
        /// raises onMouseEnter, something to nothing raises onMouseExit with the old object, and a
        /// switch between two objects raises only onMouseExitAEnterB.
        /// </summary>
        private void DealMouseEnterAndExit()
        {
            PointerEventData pt;
            GetPointerData(-1, out pt, false);
            if (pt != null)
            {
                if (_prevEnterObject == null)
                {
                    if (pt.pointerEnter != null)
                    {
                        onMouseEnter.Invoke(pt.pointerEnter);
                    }
                    else if (_prevHasEnterObject)
                    {
                        // The previous object was destroyed, so it compares equal to null and the
                        // exit is raised with null in its place.
                        onMouseExit.Invoke(null);
                    }
                }
                else
                {
                    if (pt.pointerEnter == null)
                    {
                        onMouseExit.Invoke(_prevEnterObject);
                    }
                    else if (_prevEnterObject != pt.pointerEnter)
                    {
                        onMouseExitAEnterB.Invoke(_prevEnterObject, pt.pointerEnter);
                    }

                }
                // Stored every frame, even when unchanged, so the next frame compares against this
                // one.
                _prevEnterObject = pt.pointerEnter;
                _prevHasEnterObject = pt.pointerEnter != null;
            }
        }
       /// <summary>
       /// Object the hover tracking in DealMouseEvent is on; only updated on frames with no active
       /// button.
       /// </summary>
       private GameObject raycastObj = null;
        /// <summary>
        /// Reduces this frame's input to one mouse key and one EMouseEvent and passes them, with
        /// the pointer data used, to DispachEvent.
        /// </summary>
        protected void DealMouseEvent()
        {
            // Applies resets flagged on earlier frames before anything reads the per-button state.
            for (int i = 0; i < m_isResetEvent.Length; i++)
            {
                if (m_isResetEvent[i]) m_eMouseEvent[i] = EMouseEvent.None;
                m_isResetEvent[i] = false;
            }
            bool isUp = false;
            bool isDown = false;
            int mousekeyIndex= 0;
            EMouseKey mouseKey = EMouseKey.None;
            EMouseEvent eventType = EMouseEvent.None;
            PointerEventData pt = null;
            float baseClickTime = -1f;
            //左键右键中间权限逻辑push进入0，1，2下标，资源下标必须为左键0 右键1 中间2
            foreach (var item in m_dicMouseKey)
            {
                // Checks down, then up, then held, for each button in the dictionary's order and
                // stops at the first hit, so one button is processed per frame; a held button
                // without change still selects its pointer data.
                int keyIdx = (int)item.Value;
                if (Input.GetMouseButtonDown(keyIdx))
                {
                    mouseKey = item.Value;
                    mousekeyIndex = item.Key;
                    isDown = true;
                    break;
                }
                else if (Input.GetMouseButtonUp(keyIdx))
                {
                    mouseKey = item.Value;
                    mousekeyIndex = item.Key;
                    isUp = true;
                    eventType = EMouseEvent.Up;
                    break;
                }
                else if (Input.GetMouseButton(keyIdx))
                {
                    mouseKey = item.Value;
                    mousekeyIndex = item.Key;
                    break;
                }
            }

            // mousekeyIndex stays 0 only when no button was found, since every id in m_dicMouseKey
            // is negative; the wheel and hover are checked instead.
            if (mousekeyIndex == 0)
            {
                GetPointerData(-3, out pt, false);
                if (pt != null)
                {
                    // A frame with wheel movement is Scrolling; the first frame after it, with
                    // isMouseScrolling still set, is Scrolling too so the sequence can be ended.
                    if (pt.IsScrolling())
                    {
                        if (pt.scrollDelta.sqrMagnitude != 0)
                            eventType = EMouseEvent.Scrolling;
                    }
                    else if (isMouseScrolling)
                    {
                        eventType = EMouseEvent.Scrolling;
                    }
                    else
                    {
                        // Entering an object gives Enter, staying on it gives Hover, and any
                        // change gives Exit. Moving straight from A to B gives Exit on one frame
                        // and Enter for B on the next, because raycastObj is cleared rather than
                        // set to B.
                        if (pt.pointerCurrentRaycast.gameObject != null)
                        {
                            if (raycastObj == null)
                            {
                                eventType = EMouseEvent.Enter;
                                raycastObj = pt.pointerCurrentRaycast.gameObject;
                            }
                            else
                            {
                                if (raycastObj == pt.pointerCurrentRaycast.gameObject)
                                    eventType = EMouseEvent.Hover;
                                else
                                {
                                    eventType = EMouseEvent.Exit;
                                    raycastObj = null;
                                }
                            }
                        }
                        else
                        {
                            if (raycastObj != null)
                            {
                                eventType = EMouseEvent.Exit;
                                raycastObj = null;
                            }
                        }
                    }
                }
            }
            else
            {
                GetPointerData(mousekeyIndex, out pt, false);
                if (pt != null)
                {
                    if (isDown)
                    {
                        // Kept to measure how long the button was held once it is released.
                        ClickDownTime = Time.realtimeSinceStartup;
                        eventType = EMouseEvent.Down;
                    }
                    else if (isUp)
                    {

                        // The base value is saved and put back after dispatch, so the press
                        // duration is only seen by this frame's events; down at 4.00 s and up at
                        // 4.25 s gives clickTime 0.25.
                        baseClickTime = pt.clickTime;
                        pt.clickTime = Time.realtimeSinceStartup - ClickDownTime;

                        GameObject pressGameObject = pt.pointerPressRaycast.gameObject;
                        GameObject hitGameObject = pt.pointerCurrentRaycast.gameObject;
                        // A release counts as a click when it lands on the object it was pressed
                        // on, or when the pointer moved less than about 0.32 pixels (squared
                        // offset under 0.1); otherwise the event stays Up.
                        if (pressGameObject != null && pressGameObject == hitGameObject)
                        {
                            eventType = DealMouseDoubleClick(mouseKey);
                        }
                        else
                        {
                            Vector2 curPos = pt.position;
                            Vector2 moveOffset = pt.pressPosition - curPos;
                            if (moveOffset.sqrMagnitude < 0.1f)
                            {
                                eventType = DealMouseDoubleClick(mouseKey);
                            }
                        }
                    }
                    else if (pt.delta.sqrMagnitude > 0)
                    {
                        // A held button with motion is Moving when nothing took the press or a
                        // drag, else Draging.
                        if (pt.rawPointerPress == null && pt.pointerDrag == null)
                        {
                            eventType = EMouseEvent.Moving;
                        }
                        else
                        {
                            eventType = EMouseEvent.Draging;
                        }
                    }
                }
            }

            // Touch is only read without mouse pointer data; the first touch that is not Indirect
            // is used and reported as the left button.
            if (pt == null)
            {
                for (int i = 0; i < input.touchCount; i++)
                {
                    Touch t = input.GetTouch(i);
                    if (t.type != TouchType.Indirect)
                    {
                        mouseKey = EMouseKey.Left;
                        bool released, pressed;
                        pt = GetTouchPointerEventData(t, out pressed, out released);
                        if (pressed && !released)
                        {
                            eventType = EMouseEvent.Down;
                            break;
                        }

                        if (released)
                        {
                            eventType = EMouseEvent.Up;
                            isUp = true;
                            // The touch record is removed on release, but pt is still passed to
                            // dispatch for this frame.
                            RemovePointerData(pt);
                            break;
                        }

                        if (t.phase == TouchPhase.Moved)
                        {
                            if (pt.rawPointerPress == null && pt.pointerDrag == null)
                            {
                                eventType = EMouseEvent.Moving;
                            }
                            else
                            {
                                eventType = EMouseEvent.Draging;
                            }
                        }
                        // Stops after the first direct touch whether or not it changed this frame.
                        break;
                    }
                }
            }

            DispachEvent(mouseKey, eventType, pt,isDown,isUp);
            // Restores the clickTime replaced on release.
            if (baseClickTime >= 0f) pt.clickTime = baseClickTime;
        }

        /// <summary>
        /// Returns Click, or DoubleClick when the same button's previous click was at most 0.3 s
        /// ago, recording this click's time either way. Clicks at 1.00 s and 1.25 s give
        /// DoubleClick; a third at 1.50 s is 0.25 s after the second and gives DoubleClick again.
        /// With None nothing is recorded.
        /// </summary>
        private EMouseEvent DealMouseDoubleClick(EMouseKey mouseKey)
        {
            var eventType = EMouseEvent.Click;
            if(mouseKey != EMouseKey.None)
            {
                float lastTime;
                if (m_dicMouseClickTime.TryGetValue(mouseKey, out lastTime))
                {
                    float curTime = Time.realtimeSinceStartup;
                    if(curTime - lastTime <= m_doubleClickCalcTime)
                    {
                        eventType = EMouseEvent.DoubleClick;
                    }
                    m_dicMouseClickTime[mouseKey] = curTime;
                }
                else
                {
                    m_dicMouseClickTime[mouseKey] = Time.realtimeSinceStartup;
                }
            }
            return eventType;
        }

        /// <summary>
        /// All fields of ret are filled first, then it is sent once per entry in eventTypeList with
        /// only eventtype changing between sends, so a release after a drag sends Draging then Up
        /// with the same target and end flag.
        /// </summary>
        private void DispachEvent(
            EMouseKey mouseKey, 
            EMouseEvent eventType, 
            PointerEventData ptData, 
            bool isDown,
            bool isUp)
        {
            // With neither a mouse record nor a direct touch there is no pointer data and nothing
            // is sent.
            if (ptData == null) return;

            bool isResponseing = false;

            MouseManager.ResonseInfo ret = new MouseManager.ResonseInfo();
            ret.mousekey = mouseKey;
            // Index into the per-button arrays; only the keyed branches and the release block use
            // it.
            int resIdx = (int)mouseKey;

            List<EMouseEvent> eventTypeList = new List<EMouseEvent>();
            ret.clickTime = ptData.clickTime;

            ret.curPostion = ptData.position;
            if (mouseKey == EMouseKey.None)
            {
                // Scrolling is reported under the middle button, targeting the object the pointer
                // pressed if there is one, else the one under it.
                if (eventType == EMouseEvent.Scrolling)
                {
                    isResponseing = true;
                    ret.mousekey = EMouseKey.Middle;
                    ret.delta = ptData.scrollDelta;
                    if (ptData.pointerPressRaycast.gameObject != null)
                    {
                        ret.objTarget = ptData.pointerPressRaycast.gameObject;
                    }
                    else if (ptData.pointerCurrentRaycast.gameObject != null)
                    {
                        ret.objTarget = ptData.pointerCurrentRaycast.gameObject;
                    }

                    // isMouseScrolling still holds last frame's value here, so the first wheel
                    // frame is marked as the beginning and the trailing frame without wheel
                    // movement as the end.
                    if (!isMouseScrolling)
                    {
                        ret.isEventBegin = true;
                    }

                    if (!ptData.IsScrolling())
                    {
                        ret.isEventEnd = true;
                    }
                    else
                    {
                        lastScrollDelta = ptData.scrollDelta;
                        lastScrollTime = Time.realtimeSinceStartup;
                    }
                    // On the trailing frame lastScrollDelta still holds the previous delta and is
                    // zeroed only below, after this copy. A wheel y of 1 then 0 sends Scrolling up
                    // with begin, then Scrolling up with end.
                    ret.delta = lastScrollDelta;

                    if (lastScrollDelta.y > 0)
                    {
                        ret.isScrollUp = true;
                    }
                    else if (lastScrollDelta.y < 0)
                    {
                        ret.isScrollDown = true;
                    }
                    isMouseScrolling = ptData.IsScrolling();
                    if (isMouseScrolling)
                    {
                        lastScrollDelta = ptData.scrollDelta;
                    }
                    else
                    {
                        lastScrollDelta = Vector2.zero;
                    }
                    eventTypeList.Add(eventType);
                }
                else if (eventType == EMouseEvent.Moving)
                {
                    isResponseing = true;
                    ret.mousekey = EMouseKey.None;
                    ret.delta = ptData.delta;
                    ret.isEventBegin = true;
                    eventTypeList.Add(EMouseEvent.Moving);
                }
                // Enter and Hover carry the object now under the pointer; Exit sets no objTarget.
                if (eventType == EMouseEvent.Enter)
                {
                    isResponseing = true;
                    ret.mousekey = EMouseKey.None;
                    ret.delta = ptData.delta;
                    ret.isEventBegin = true;
                    ret.objTarget = ptData.pointerCurrentRaycast.gameObject;
                    eventTypeList.Add(EMouseEvent.Enter);
                }
                if (eventType == EMouseEvent.Exit)
                {
                    isResponseing = true;
                    ret.mousekey = EMouseKey.None;
                    ret.delta = ptData.delta;
                    ret.isEventBegin = true;
                    eventTypeList.Add(EMouseEvent.Exit);
                }
                if (eventType == EMouseEvent.Hover)
                {
                    isResponseing = true;
                    ret.mousekey = EMouseKey.None;
                    ret.delta = ptData.delta;
                    ret.isEventBegin = true;
                    ret.objTarget = ptData.pointerCurrentRaycast.gameObject;
                    eventTypeList.Add(EMouseEvent.Hover);
                }
            }
            else
            {
                // The button is idle: Click, Down, Moving, Draging or DoubleClick starts a report,
                // while a plain Up is left to the release block below.
                if (m_eMouseEvent[resIdx] == EMouseEvent.None)
                {
                    if (eventType == EMouseEvent.Click)
                    {
                        isResponseing = true;
                        eventTypeList.Add(eventType);
                        ret.objTarget = ptData.pointerPressRaycast.gameObject;
                        // Click and DoubleClick are one-off, so the button returns to idle on the
                        // next frame.
                        m_isResetEvent[resIdx] = true;
                    }
                    else if (eventType == EMouseEvent.Down)
                    {
                        isResponseing = true;
                        ret.isEventBegin = true;
                        ret.delta = ptData.delta;
                        ret.objTarget = ptData.pointerPressRaycast.gameObject;
                        m_RaycastResultCache.Clear();
                        eventTypeList.Add(eventType);
                    }
                    else if (eventType == EMouseEvent.Moving)
                    {
                        isResponseing = true;
                        ret.isEventBegin = true;
                        ret.delta = ptData.delta;
                        eventTypeList.Add(eventType);
                    }
                    else if (eventType == EMouseEvent.Draging)
                    {
                        isResponseing = true;
                        ret.isEventBegin = true;
                        ret.delta = ptData.delta;
                        ret.worldPosition = ptData.pointerPressRaycast.worldPosition;
                        ret.objTarget = ptData.pointerPressRaycast.gameObject;
                        eventTypeList.Add(eventType);
                    }
                    else if (eventType == EMouseEvent.DoubleClick)
                    {
                        isResponseing = true;
                        ret.objTarget = ptData.pointerPressRaycast.gameObject;
                        eventTypeList.Add(eventType);
                        m_isResetEvent[resIdx] = true;
                    }

                }
                else if (
                    m_eMouseEvent[resIdx] == EMouseEvent.Moving 
                    && (eventType != EMouseEvent.None  || isUp)
                    )
                {
                    // An open Moving sequence continues on every frame with any event or a release
                    // and closes with isEventEnd on release; a held button without motion sends
                    // nothing.
                    isResponseing = true;
                    ret.delta = ptData.delta;
                    ret.isEventEnd = isUp;
                    m_isResetEvent[resIdx] = isUp;
                    eventTypeList.Add(EMouseEvent.Moving);
                }
                else if (
                    m_eMouseEvent[resIdx] == EMouseEvent.Draging
                    && (eventType != EMouseEvent.None  || isUp)
                    )
                {
                    // Same for an open drag, which also carries the press target and hit point; a
                    // release resolved as Click adds Click after Draging.
                    isResponseing = true;
                    eventTypeList.Add(EMouseEvent.Draging);
                    ret.delta = ptData.delta;
                    ret.objTarget = ptData.pointerPressRaycast.gameObject;
                    ret.worldPosition = ptData.pointerPressRaycast.worldPosition;
                    ret.isEventEnd = isUp;
                    m_isResetEvent[resIdx] = isUp;
                    if (eventType == EMouseEvent.Click)
                    {
                        eventTypeList.Add(EMouseEvent.Click);
                    }
                }
            }

            // Every release, mouse or touch, ends the list with Up and schedules the button's
            // reset, after any Click, DoubleClick, Moving or Draging already listed.
            if (isUp)
            {
                isResponseing = true;
                eventTypeList.Add(EMouseEvent.Up);
                ret.delta = ptData.delta;
                ret.objTarget = ptData.pointerPressRaycast.gameObject;
                ret.worldPosition = ptData.pointerPressRaycast.worldPosition;
                ret.isEventEnd = isUp;
                m_isResetEvent[resIdx] = isUp;
            }

            // upPosition is set only on release frames.
            if (isResponseing && isUp)
                ret.upPosition = ptData.position;

            if (isResponseing)
            {
                // Each event except Down becomes the button's stored state, so after Down the
                // button is still idle and the next Moving or Draging opens a sequence with
                // isEventBegin.
                for (int i = 0; i < eventTypeList.Count; i++)
                {
                    var curEvent = eventTypeList[i];
                    if (mouseKey != EMouseKey.None && curEvent != EMouseEvent.Down)
                        m_eMouseEvent[resIdx] = curEvent;
                    ret.eventtype = curEvent;

                    // An exception from one listener is dropped so the remaining events in the
                    // list are still sent.
                    try {
                        MouseManager.Instance.DispachEvent(ret);
                    }
                    catch (System.Exception)
                    {
					}
                }
            }
        }

        /// <summary>
        /// realtimeSinceStartup at the last mouse Down, shared by all buttons; touch presses do not
        /// update it.
        /// </summary>
        private float ClickDownTime;

        public void OnApplicationFocus(bool focusStatus)
        {
            // Regaining focus flags every button for reset, so a Moving or Draging state left from
            // before focus was lost is cleared at the next DealMouseEvent.
            if (focusStatus)
            {
                for (int i = 0; i < m_isResetEvent.Length; i++)
                {
                    m_isResetEvent[i] = true;
                }
            }
        }

        /// <summary>
        /// Returns the existing pointer record for the given id, or null when there is none; no
        /// record is created.
        /// </summary>
        public PointerEventData GetPointerEventData(int mouseId)
        {
            PointerEventData pt = null;
            GetPointerData(mouseId, out pt, false);
            return pt;
        }
    }
}
