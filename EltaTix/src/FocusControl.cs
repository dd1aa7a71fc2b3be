/*
 * Tracks which IFocusable holds input focus and moves it when the mouse is pressed or released
 * over scene objects. A single shared instance subscribes to mouse events on creation, resolves
 * the clicked object to the nearest IFocusable up its transform hierarchy, and hands it to
 * SetFocus, which notifies the old and new holders and raises OnFocusChanged. Every focus change
 * also appends to a history list, so removing the focused item through LostFocus hands focus back
 * to the one focused before it. Release clears the current focus and the whole history.
 */
using System;
using System.Collections.Generic;
using PriviZo.InputEvent;
using UnityEngine;

namespace EltaTix
{
    public class FocusControl
    {
        private static FocusControl instance = null;
        private static object locker = new object();
        /// <summary>
        /// Lazily created on first access; the second null check inside the lock keeps two threads
        /// that both saw null from building two instances.
        /// </summary>
        public static FocusControl Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new FocusControl();
                        }
                    }
                }
                return instance;
            }
        }

        private IFocusable currentFocus = null;
        public IFocusable CurrentFocus
        {
            private set
            {
                this.currentFocus = value;
            }
            get
            {
                return currentFocus;
            }
        }
      
        /// <summary>
        /// Fallback target used when a click hits no object; it is only assigned through
        /// SetMainFocus and is not cleared by Release.
        /// </summary>
        private IFocusable mainFocusable = null;
        /// <summary>
        /// Focus history in the order focus was gained, with the newest at the end. Consecutive
        /// duplicates are avoided, but the same item can appear more than once, for example [A, B,
        /// A].
        /// </summary>
        private List<IFocusable> listFocusables = new List<IFocusable>();

        private FocusControl()
        {
            // Presses and in-target releases are both wired for both buttons, so one click can
            // reach OnMouseClick twice; the second call changes nothing because SetFocus ignores
            // the item that already has focus.
            MouseManager.Instance.AddMouseEventListener(PriviZo.InputEvent.EMouseEvent.Down, EMouseKey.Left, OnMouseClick);
            MouseManager.Instance.AddMouseEventListener(PriviZo.InputEvent.EMouseEvent.Down, EMouseKey.Right, OnMouseClick);
            MouseManager.Instance.AddMouseEventListener(PriviZo.InputEvent.EMouseEvent.UpInTarget, EMouseKey.Left, OnMouseClick);
            MouseManager.Instance.AddMouseEventListener(PriviZo.InputEvent.EMouseEvent.UpInTarget, EMouseKey.Right, OnMouseClick);
        }

        public void Release()
        {
            try
            {
                if (this.CurrentFocus != null)
                {
                    CurrentFocus.LostFocus();
                    CurrentFocus = null;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex );
            }
            // Runs even if LostFocus threw, so the history is always emptied.
            RemoveAllFocusable();
        }

        private void OnMouseClick(MouseManager.ResonseInfo eventinfo)
        {
            IFocusable focusable = null;
            // A hit object whose hierarchy has no IFocusable leaves focus unchanged. The main
            // focusable is used only when nothing was hit at all.
            if (eventinfo.objTarget != null)
            {
                focusable = GetFocusable(eventinfo.objTarget.transform);
            }
            else
            {
                if (mainFocusable != null)
                {
                    focusable = mainFocusable;
                }
            }
            if (focusable != null)
            {
                SetFocus(focusable);
            }
        }

        /// <summary>
        /// Returns the first MonoBehaviour on this transform that implements IFocusable, in
        /// GetComponents order. Otherwise it recurses to the parent and returns null once it passes
        /// the root.
        /// </summary>
        private IFocusable GetFocusable(Transform transTarget)
        {
            IFocusable iuiComponent = null;
            MonoBehaviour[] monoBehaviours = transTarget.GetComponents<MonoBehaviour>();
            if (monoBehaviours != null && monoBehaviours.Length > 0)
            {
                for (int i = 0; i < monoBehaviours.Length; i++)
                {
                    if (monoBehaviours[i] is IFocusable)
                    {
                        iuiComponent = monoBehaviours[i] as IFocusable;
                        break;
                    }
                }
            }
            if (iuiComponent == null)
            {
                if (transTarget.parent != null)
                {
                    iuiComponent = GetFocusable(transTarget.parent);
                }
            }
            return iuiComponent;
        }

        /// <summary>
        /// Null is ignored, so the fallback cannot be cleared through this method.
        /// </summary>
        public void SetMainFocus(IFocusable focusable)
        {
            if (focusable != null)
            {
                mainFocusable = focusable;
            }
        }

        public void SetFocus(IFocusable focusable)
        {
            if (focusable != null)
            {
                if (CurrentFocus != focusable)
                {
                    try
                    {
                        // The old holder is saved before reassignment so the event can report it
                        // as PreFocus.
                        IFocusable lastFocuse = CurrentFocus;
                        if (CurrentFocus != null)
                        {
                            CurrentFocus.LostFocus();
                        }
                        CurrentFocus = focusable;
                        CurrentFocus.GotFocus();
                        // Adding after GotFocus means a throw in LostFocus or GotFocus skips the
                        // history entry and the event. Both errors are only logged.
                        AddFocuseable(focusable);
                        if (this.OnFocusChanged != null)
                        {
                            UIFocusChangedEventArgs args = new UIFocusChangedEventArgs();
                            args.PreFocus = lastFocuse;
                            args.CurrentFocus = CurrentFocus;
                            this.OnFocusChanged(this, args);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(string.Format("Set Current Focus error CurrentFocus {0} focusable {1}", CurrentFocus?.GetType() ,focusable?.GetType() ));
                        LogHelper.LogError(ex );
                    }
                }
            }
        }

        /// <summary>
        /// LostFocus is called on the item whether or not it is the current focus. The history
        /// cleanup afterwards may move focus to an earlier item.
        /// </summary>
        public void LostFocus(IFocusable focusable)
        {
            if (focusable != null)
            {
                try
                {
                    focusable.LostFocus();
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex );
                }
                RemoveFocusable(focusable);
            }
        }

        private void AddFocuseable(IFocusable focusable)
        {
            if (focusable != null)
            {
                lock (this.listFocusables)
                {
                    try
                    {
                        bool bContains = true;
                        if (listFocusables.Count > 0)
                        {
                            // Only the last entry is compared, so A, B, A is stored as three
                            // entries while a repeated A, A adds nothing.
                            if(listFocusables[listFocusables.Count - 1] == focusable)//已经是最后一个元素,不再添加
                            {
                                bContains = false;
                            }
                        }

                        if (bContains)
                        {
                            listFocusables.Add(focusable);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex );
                    }
                }
            }
        }

        private void RemoveFocusable(IFocusable focusable)
        {
            if (focusable != null)
            {
                IFocusable nextFocusable = null;
                lock (this.listFocusables)
                {
                    try
                    {
                        if (listFocusables.Contains(focusable))
                        {
                            if (focusable == CurrentFocus)//如果要移除最后的焦点,选择上一个焦点做为激活焦点
                            {
                                // The last occurrence is used because the current focus is the
                                // newest history entry. With [A, B, A, C] and C removed, index 3
                                // gives C's predecessor A as the next focus.
                                int index = listFocusables.LastIndexOf(focusable);
                                if ((index - 1) >= 0)
                                {
                                    nextFocusable = listFocusables[index - 1];
                                }
                            }

                            //Remove every occurrence of the focusable
                            for (int i = listFocusables.Count - 1; i >= 0; i--)
                            {
                                if (listFocusables[i] == focusable)
                                {
                                    listFocusables.RemoveAt(i);
                                }
                            }

                            // Removing every copy can leave equal neighbours, such as [A, B, A]
                            // minus B becoming [A, A]. This backward pass keeps one item of each
                            // run, giving [A]. Null works as the start sentinel because
                            // AddFocuseable never stores null.
                            IFocusable recordFocus = null;
                            //Remove the sequence sames next
                            for (int i = listFocusables.Count - 1; i >= 0; i--)
                            {
                                if (listFocusables[i] != recordFocus)
                                {
                                    recordFocus = listFocusables[i];
                                }
                                else
                                {
                                    listFocusables.RemoveAt(i);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex );
                    }
                }
                // Clearing before SetFocus makes nextFocusable differ from CurrentFocus, so
                // SetFocus runs in full and only notifies it through GotFocus. The removed item
                // already got LostFocus from the caller.
                if (focusable == CurrentFocus)
                {
                    CurrentFocus = null;
                }
                if (nextFocusable != null)
                {
                    // This runs outside the lock. It calls AddFocuseable, which skips the append
                    // when nextFocusable is already the last entry, as in [A, B] minus B.
                    SetFocus(nextFocusable);
                }
            }
        }

        private void RemoveAllFocusable()
        {
            lock (this.listFocusables)
            {
                if (listFocusables.Count > 0)
                {
                    listFocusables.Clear();
                }
            }
        }

        /// <summary>
        /// Raised only when focus moves to a different, non-null item. It is not raised when
        /// RemoveFocusable or Release clears focus to null.
        /// </summary>
        public event EventHandler<UIFocusChangedEventArgs> OnFocusChanged;
    }
}
