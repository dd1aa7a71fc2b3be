using System;
using System.Collections.Generic;
using PriviZo.InputEvent;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Hands each event of the keyboard manager to the registered targets: the general listeners
    /// always, a listener bound to a GameObject while that object is alive and active.
    /// </summary>
    internal class KeyboardInputControl
    {
        public static KeyboardInputControl Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new KeyboardInputControl();
                        }
                    }
                }
                return instance;
            }
        }
        static KeyboardInputControl instance = null;
        static object locker = new object();

        List<Action<ShortcutKeysResonseinfo>> listListeners = new List<Action<ShortcutKeysResonseinfo>>();
        List<KeyValuePair<GameObject, Action<ShortcutKeysResonseinfo>>> listTargets = new List<KeyValuePair<GameObject, Action<ShortcutKeysResonseinfo>>>();

        KeyboardInputControl()
        {
            KeyboardManager.Instance.AddKeyboardEventListener(OnKeyboardEvent);
        }

        public void AddResponseKeyboardTarget(Action<ShortcutKeysResonseinfo> listener)
        {
            if (listener != null && !listListeners.Contains(listener))
            {
                listListeners.Add(listener);
            }
        }

        public void RemoveResponseKeyboardTarget(Action<ShortcutKeysResonseinfo> listener)
        {
            listListeners.Remove(listener);
        }

        // One listener a GameObject: adding again replaces the earlier one.
        public void AddResponseKeyboardTarget(GameObject target, Action<ShortcutKeysResonseinfo> listener)
        {
            RemoveResponseKeyboardTarget(target);
            if (target != null && listener != null)
            {
                listTargets.Add(new KeyValuePair<GameObject, Action<ShortcutKeysResonseinfo>>(target, listener));
            }
        }

        public void RemoveResponseKeyboardTarget(GameObject target)
        {
            listTargets.RemoveAll(pair => pair.Key == target);
        }

        private void OnKeyboardEvent(KeyboardManager.ResonseInfo eventinfo)
        {
            ShortcutKeysResonseinfo info = new ShortcutKeysResonseinfo(eventinfo);
            listTargets.RemoveAll(pair => pair.Key == null);
            foreach (Action<ShortcutKeysResonseinfo> listener in listListeners.ToArray())
            {
                Invoke(listener, info);
            }
            foreach (KeyValuePair<GameObject, Action<ShortcutKeysResonseinfo>> pair in listTargets.ToArray())
            {
                if (pair.Key != null && pair.Key.activeInHierarchy)
                {
                    Invoke(pair.Value, info);
                }
            }
        }

        private void Invoke(Action<ShortcutKeysResonseinfo> listener, ShortcutKeysResonseinfo info)
        {
            try
            {
                listener(info);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
