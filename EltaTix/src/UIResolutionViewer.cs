/*
 * Watches the screen size and raises OnResolutionChanged whenever Screen.width or Screen.height
 * differs from the last recorded values. Its owner must call Update repeatedly, since nothing here
 * polls on its own. Subscriptions are kept in a WeakEvent rather than a plain delegate field.
 */
using LordeMex;
using System;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 分辨率变更事件
    /// </summary>
    internal class UIResolutionViewer
    {
        private static UIResolutionViewer instance = null;
        private static object locker = new object();

        private UIResolutionViewer() { }

        /// <summary>
        /// 单例
        /// </summary>
        internal static UIResolutionViewer Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new UIResolutionViewer();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Both sizes start at zero, so the first Update with a real screen raises the event once.
        /// </summary>
        private int screenWidth = 0;
        private int screenHeight = 0;

        private WeakEvent<EventHandler> onResolutionChanged = new WeakEvent<EventHandler>();
        public event EventHandler OnResolutionChanged
        {
            add { this.onResolutionChanged.Add(value); }
            remove { this.onResolutionChanged.Remove(value); }
        }

        public void Update()
        {
            // Going from 1920x1080 to 1280x720 raises the event once. The new size is stored
            // first, so later calls stay quiet until the size changes again.
            if (screenWidth != Screen.width || screenHeight != Screen.height)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;

                onResolutionChanged.Raise(this, EventArgs.Empty);
            }
        }
    }
}
