using UnityEngine;
using System;
using System.Collections.Generic;

namespace PriviZo.InputEvent
{
    /// <summary>
    /// Hands the mouse events that StandaloneInputModuleEx finds to the listeners registered for
    /// that event and button.
    /// </summary>
    public class MouseManager
    {
        #region Singleton

        static MouseManager instance = null;
        static readonly object locker = new object();
        public static MouseManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new MouseManager();
                        }
                    }
                }
                return instance;
            }
        }

        MouseManager()
        {
        }

        #endregion

        #region For Registering

        public delegate void MouseEventListener(ResonseInfo eventinfo);

        protected class EventListenerInfo
        {
            public EMouseEvent eventType = EMouseEvent.None;
            public EMouseKey mouseKey = EMouseKey.None;
            public MouseEventListener listener = null;
        }

        private List<EventListenerInfo> listMouseEvents = new List<EventListenerInfo>();

        /// <summary>
        /// A listener added with isFirst is called before those added earlier.
        /// </summary>
        public void AddMouseEventListener(EMouseEvent eventType, EMouseKey mouseKey, MouseEventListener newlistener, bool isFirst = false)
        {
            EventListenerInfo li = new EventListenerInfo();
            li.eventType = eventType;
            li.mouseKey = mouseKey;
            li.listener = newlistener;

            if (isFirst)
            {
                listMouseEvents.Insert(0, li);
            }
            else
            {
                listMouseEvents.Add(li);
            }
        }

        public void RemoveMouseEventListener(EMouseEvent eventType, EMouseKey mouseKey, MouseEventListener listener)
        {
            for (int index = listMouseEvents.Count - 1; index >= 0; index--)
            {
                EventListenerInfo info = listMouseEvents[index];
                if (info.eventType == eventType && info.mouseKey == mouseKey && info.listener == listener)
                {
                    listMouseEvents.RemoveAt(index);
                }
            }
        }

        #endregion

        #region For DealWith

        /// <summary>
        /// Calls every listener registered for the event's type and button. A listener may add or
        /// remove listeners during its callback; an exception from one is logged and the rest are
        /// still called.
        /// </summary>
        internal void DispachEvent(ResonseInfo eventinfo)
        {
            foreach (EventListenerInfo info in listMouseEvents.ToArray())
            {
                if (info.eventType == eventinfo.eventtype && info.mouseKey == eventinfo.mousekey && info.listener != null)
                {
                    try
                    {
                        info.listener(eventinfo);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        public class ResonseInfo
        {
            public EMouseEvent eventtype = EMouseEvent.None;
            public EMouseKey mousekey = EMouseKey.None;
            public GameObject objTarget = null;
            public Vector2 delta = Vector2.zero;
            public bool isEventBegin = false;
            public bool isEventEnd = false;
            public bool isScrollUp = false;
            public bool isScrollDown = false;
            public Vector3 worldPosition = Vector3.zero;
            public Vector2 upPosition = Vector2.zero;
            public float clickTime = 0;
            public Vector2 curPostion = Vector2.zero;
        }

        #endregion
    }
}
