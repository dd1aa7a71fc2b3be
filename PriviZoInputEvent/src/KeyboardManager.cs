/*
 * Polls Unity's Input each time DealKeyboardEvent runs. It sorts modifier, mouse-button and all
 * other key codes by whether they went down, came up or are held, packs them into one ResonseInfo
 * and passes it to each registered listener with a non-null delegate. The single instance is
 * created lazily behind a lock, and its constructor fixes the polled key lists once. Listeners
 * come and go through AddKeyboardEventListener and RemoveKeyboardEventListener; with none
 * registered, DealKeyboardEvent polls nothing. Between calls it keeps the previous KeyboardState
 * and a timestamp, and uses them to hold back repeated reports of held keys until
 * pressResponseInterval has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PriviZo.InputEvent
{
    public class KeyboardManager
    {
        #region Singleton

        static KeyboardManager instance = null;
        static readonly object locker = new object();
        public static KeyboardManager Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists; the inner one
                // stops two threads that both passed the outer check from each creating an
                // instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new KeyboardManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        KeyboardManager()
        {
            listControlKeys.Add(KeyCode.LeftControl);
            listControlKeys.Add(KeyCode.RightControl);

            listControlKeys.Add(KeyCode.LeftShift);
            listControlKeys.Add(KeyCode.RightShift);
            
            listControlKeys.Add(KeyCode.LeftAlt);
            listControlKeys.Add(KeyCode.RightAlt);

            listControlKeys.Add(KeyCode.LeftCommand);
            listControlKeys.Add(KeyCode.RightCommand);
            

            listMouseKeys.Add(KeyCode.Mouse0);
            listMouseKeys.Add(KeyCode.Mouse1);
            listMouseKeys.Add(KeyCode.Mouse2);
            listMouseKeys.Add(KeyCode.Mouse3);
            listMouseKeys.Add(KeyCode.Mouse4);
            listMouseKeys.Add(KeyCode.Mouse5);
            listMouseKeys.Add(KeyCode.Mouse6);

            // listListenerKeys receives every KeyCode not already in the control or mouse list;
            // the Contains check keeps a value once even if the enumeration yields it more than
            // once.
            var array = Enum.GetValues(typeof(KeyCode));
            foreach (KeyCode key in array)
            {
                bool isInOtherConfig = false;
                for (int index = 0; index < listControlKeys.Count; index++)
                {
                    if (listControlKeys[index] == key)
                    {
                        isInOtherConfig = true;
                        break;
                    }
                }
                for (int index = 0; index < listMouseKeys.Count; index++)
                {
                    if (listMouseKeys[index] == key)
                    {
                        isInOtherConfig = true;
                        break;
                    }
                }
                if (!isInOtherConfig)
                {
                    if (!listListenerKeys.Contains(key))
                    {
                        listListenerKeys.Add(key);
                    }
                }
            }
            // The command keys are removed only after the loop has already kept them out of
            // listListenerKeys, so they end up in none of the polled lists and DealKeyboardEvent
            // never reports them.
            if (listControlKeys.Contains(KeyCode.LeftCommand))
            {
                listControlKeys.Remove(KeyCode.LeftCommand);
            }
            if (listControlKeys.Contains(KeyCode.RightCommand))
            {
                listControlKeys.Remove(KeyCode.RightCommand);
            }
        }

        #endregion


        #region For Registering

        /// <summary>
        /// Receives the ResonseInfo built by DealKeyboardEvent for one call.
        /// </summary>
        public delegate void KeyboardEventListener(ResonseInfo eventinfo);

        /// <summary>
        /// Wraps one delegate per registration, so removal can drop individual entries.
        /// </summary>
        protected class EventListenerInfo
        {
            public KeyboardEventListener listener = null;
        }

        List<KeyCode> listControlKeys = new List<KeyCode>();
        List<KeyCode> listMouseKeys = new List<KeyCode>();
        List<KeyCode> listListenerKeys = new List<KeyCode>();
        private List<EventListenerInfo> listKeyboardEvents = new List<EventListenerInfo>();

        /// <summary>
        /// No duplicate check: a delegate added twice is called twice per dispatch, and
        /// RemoveKeyboardEventListener drops all of its entries.
        /// </summary>
        public void AddKeyboardEventListener(KeyboardEventListener newlistener)
        {
            EventListenerInfo li = new EventListenerInfo();
            li.listener = newlistener;

            listKeyboardEvents.Add(li);
        }


        public void RemoveKeyboardEventListener(KeyboardEventListener listener)
        {
            // Walking backwards lets RemoveAt shift only entries already visited, so every
            // matching entry is removed in one pass.
            for (int index = listKeyboardEvents.Count - 1; index >= 0; index--)
            {
                EventListenerInfo mEventInfo = listKeyboardEvents[index];
                if (mEventInfo != null)
                {
                    if (mEventInfo.listener != null && mEventInfo.listener == listener)
                    {
                        mEventInfo.listener -= listener;
                        listKeyboardEvents.RemoveAt(index);
                    }
                }

            }
        }

        #endregion

        #region For DealWith

        /// <summary>
        /// Reused buffers, cleared at the start of every call; ResonseInfo is handed these same
        /// list instances, so a listener that keeps them sees them emptied and refilled on the next
        /// call.
        /// </summary>
        List<KeyCode> listCurrentDealKeys = new List<KeyCode>();
        List<KeyCode> listCurrentDownKeys = new List<KeyCode>();
        List<KeyCode> listCurrentUpKeys = new List<KeyCode>();

        /// <summary>
        /// Null when the previous call found no active key, which makes the next active call skip
        /// the suppression checks.
        /// </summary>
        KeyboardState lastKeyboardState = null;
        float m_fLastPressedTime = 0;

        /// <summary>
        /// Example: with the timestamp at 10.0 s, a held-key report is held back at 10.2 s (0.2
        /// &lt; 0.35) and sent at 10.4 s (0.4 &gt;= 0.35).
        /// </summary>
        float pressResponseInterval = 0.35f;//等待一定时间后开始连续按键的响应

        /// <summary>
        /// Unity's GetKeyDown and GetKeyUp are true only in the frame a key changes, so each call
        /// reports the current frame's transitions plus the keys still held.
        /// </summary>
        internal void DealKeyboardEvent()
        {
            listCurrentDealKeys.Clear();
            listCurrentDownKeys.Clear();
            listCurrentUpKeys.Clear();
            // With no listeners the buffers stay empty and neither lastKeyboardState nor the
            // timestamp changes.
            if (listKeyboardEvents.Count > 0)
            {
                bool isKeyDown = false;
                bool isKeyUp = false;

                bool isKeyPress = false;
                // Keys are polled as control, then mouse, then the rest, which is the order they
                // appear in ResonseInfo.keys; each key is classed once, with down taking
                // precedence over up, then held.
                for (int index = 0; index < listControlKeys.Count; index++)
                {
                    KeyCode controlKey = listControlKeys[index];
                    if (Input.GetKeyDown(controlKey))
                    {
                        listCurrentDealKeys.Add(controlKey);
                        listCurrentDownKeys.Add(controlKey);

                        isKeyDown = true;
                    }
                    else if (Input.GetKeyUp(controlKey))
                    {
                        listCurrentDealKeys.Add(controlKey);
                        listCurrentUpKeys.Add(controlKey);

                        isKeyUp = true;
                    }
                    else if (Input.GetKey(controlKey))
                    {
                        listCurrentDealKeys.Add(controlKey);
                    }
                }
                for (int index = 0; index < listMouseKeys.Count; index++)
                {
                    KeyCode mosueKey = listMouseKeys[index];
                    if (Input.GetKeyDown(mosueKey))
                    {
                        listCurrentDealKeys.Add(mosueKey);
                        listCurrentDownKeys.Add(mosueKey);

                        isKeyDown = true;
                    }
                    else if (Input.GetKeyUp(mosueKey))
                    {
                        listCurrentDealKeys.Add(mosueKey);
                        listCurrentUpKeys.Add(mosueKey);

                        isKeyUp = true;
                    }
                    else if (Input.GetKey(mosueKey))
                    {
                        listCurrentDealKeys.Add(mosueKey);
                    }
                }
                for (int index = 0; index < listListenerKeys.Count; index++)
                {
                    KeyCode normalKey = listListenerKeys[index];
                    if (Input.GetKeyDown(normalKey))
                    {
                        listCurrentDealKeys.Add(normalKey);
                        listCurrentDownKeys.Add(normalKey);

                        isKeyDown = true;
                    }
                    else if (Input.GetKeyUp(normalKey))
                    {
                        listCurrentDealKeys.Add(normalKey);
                        listCurrentUpKeys.Add(normalKey);

                        isKeyUp = true;
                    }
                    else if (Input.GetKey(normalKey))
                    {
                        listCurrentDealKeys.Add(normalKey);
                    }
                }

                // At least one key went down, came up or is held this call.
                if (listCurrentDealKeys.Count > 0)
                {


                    KeyboardState currentState = new KeyboardState(listCurrentDealKeys, listCurrentDownKeys, listCurrentUpKeys);
                    int comparaRes = currentState.CompareTo(lastKeyboardState);

                    bool willDoResponse = false;
                    float pressSpaceTime = Time.realtimeSinceStartup - m_fLastPressedTime;

                    // A comparison result of 1 reports only once pressResponseInterval has passed
                    // since m_fLastPressedTime, and then marks the report as a press.
                    if (comparaRes == 1)
                    {
                        if (pressSpaceTime >= pressResponseInterval)
                        {
                            isKeyPress = true;
                            willDoResponse = true;
                        }
                    }
                    else
                    {
                        willDoResponse = true;
                        // Any other result reports by default; the checks below apply only when
                        // nothing went down or up this call and a previous state exists.
                        if ( !isKeyDown&& !isKeyUp && lastKeyboardState != null)
                        {
                            if (lastKeyboardState.CompareKeys(lastKeyboardState.listCurrentDealKeys, currentState.listCurrentDealKeys) == true)
                            {
                                // The same keys are still held right after a call that had down
                                // keys: this call is skipped so a single press is not followed at
                                // once by a second report.
                                if (lastKeyboardState.listCurrentDownKeys.Count > 0 && currentState.listCurrentDownKeys.Count == 0)
                                {
                                    willDoResponse = false;
                                }
                              

                            }
                            else if (ContainsList(lastKeyboardState.listCurrentDealKeys, currentState.listCurrentDealKeys) == true)
                            {
                                // When every currently active key was also active last call,
                                // reports wait for the interval and then carry isKeyPress, as in
                                // the comparison-result-1 path.
                                if (pressSpaceTime >= pressResponseInterval)
                                {
                                    isKeyPress = true;
                                    willDoResponse = true;
                                }
                                else
                                {
                                    isKeyPress = false;

                                    willDoResponse = false;
                                }


                            }
                        }
                    }
                    if (willDoResponse)
                    {
                        ResonseInfo mRes = new ResonseInfo();
                        // keys, downKeys and upKeys are the shared buffers, not copies.
                        mRes.keys = listCurrentDealKeys;

                        mRes.isKeyDown = isKeyDown;
                        mRes.downKeys = listCurrentDownKeys;

                        mRes.isKeyUp = isKeyUp;
                        mRes.upKeys = listCurrentUpKeys;

                        mRes.isKeyPress = isKeyPress;



                        // Iterating a snapshot lets a listener add or remove listeners during
                        // dispatch; an exception from one listener is swallowed so the rest are
                        // still called.
                        foreach (EventListenerInfo info in listKeyboardEvents.ToArray())
                        {
                            if (info != null && info.listener != null)
                            {
                                try
                                {
                                    info.listener(mRes);
                                }
                                catch
                                {

                                }
                            }

                        }
                    }
                    // The timestamp is reset only on a result of 0, so once the interval has
                    // passed a run of results equal to 1 reports on every call until a 0 result or
                    // an idle call restarts the wait.
                    if (comparaRes == 0)
                    {
                        m_fLastPressedTime = Time.realtimeSinceStartup;
                    }
                    lastKeyboardState = currentState;
                }
                else
                {
                    // No active key: the previous state is forgotten and the wait restarts from
                    // now.
                    lastKeyboardState = null;
                    m_fLastPressedTime = Time.realtimeSinceStartup;
                }

            }
        }

        /// <summary>
        /// True when bigList is at least as long as smallList and contains each of its items; e.g.
        /// big [A, B], small [B] gives true, big [A], small [A, B] fails the length test, and an
        /// empty smallList always gives true.
        /// </summary>
        private bool ContainsList(List<KeyCode> bigList, List<KeyCode> smallList)
        {
            bool result = true;
            if (bigList.Count >= smallList.Count)
            {
                for (int index = 0; index < smallList.Count; index++)
                {
                    if (bigList.Contains(smallList[index]) == false)
                    {
                        result = false;
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The event data passed to listeners: keys holds every code that went down, came up or is
        /// held, downKeys and upKeys are its subsets for this frame's transitions, and the flags
        /// tell whether either subset is non-empty or the report is a held-key repeat.
        /// </summary>
        public class ResonseInfo
        {
            public List<KeyCode> keys = null;

            public List<KeyCode> downKeys = null;

            public List<KeyCode> upKeys = null;

            public bool isKeyDown = false;
            public bool isKeyUp = false;
            public bool isKeyPress = false;


        }

        #endregion
    }
}
