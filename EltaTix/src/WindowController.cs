/*
 * Singleton facade over WinWindow that lets Unity code subscribe to native window events and
 * control the window's style, shadow, title, topmost state and hit-test areas. The Register and
 * Remove methods forward to WinWindow's static events, so subscriptions do not depend on this
 * object's lifetime. Nearly every command is skipped while running inside the Unity editor. Style
 * changes made through ShowWnd are also announced to OnWindowStyleChanged subscribers.
 */
using System;
using PRIRAVEXCommon;
using UnityEngine;
namespace EltaTix{
    public class WindowController
    {
		private static WindowController _instance;
		/// <summary>
		/// Backing store for OnWindowStyleChanged; only ShowWnd raises it.
		/// </summary>
		private WeakEvent<EventHandler<WindowStyleEventArgs>> onWindowStyleChanged = new WeakEvent<EventHandler<WindowStyleEventArgs>>();
		private WindowController ()
		{
		}

		private static object locker = new object();

		public static WindowController Instance
		{
			get
			{
				// Double-checked locking: the outer test avoids taking the lock once the instance
				// exists, and the inner test stops two threads from each constructing one.
				if (_instance==null)
				{
					lock (locker)
					{
						if (_instance==null)
						{
							_instance = new WindowController();
						}
					}
				}

				return _instance;
			}
		}

		public event EventHandler<WindowStyleEventArgs> OnWindowStyleChanged
        {
            add { this.onWindowStyleChanged.Add(value); }
            remove { this.onWindowStyleChanged.Remove(value); }
        }

		public void RegisterWndStyleChangedEvent(Action<WStyle> callback )
		{
			WinWindow.OnWindowStyleChange  += callback;
		}

		public void RemoveWndStyleChangedEvent(Action<WStyle> callback)
		{
			WinWindow.OnWindowStyleChange  -= callback;
		}

		/// <summary>
		/// 监听窗口大小改变事件
		/// </summary>
		public void RegisterWndSizeChangedEvent(Action callback)
		{
			WinWindow.OnWindowSizeChange  += callback;
		}

		public void RemoveWndSizeChangedEvent(Action callback)
		{
			WinWindow.OnWindowSizeChange  -= callback;
		}

		public void RegisterWndCursorChangedEvent(WinWindow.ChangeCursorDelegate callback)
		{
			WinWindow.OnCursorChange+=callback;
		}

		public void RemoveWndCursorChangedEvent(WinWindow.ChangeCursorDelegate callback)
		{
			WinWindow.OnCursorChange-=callback;
		}

		public void RegisterAppClosedEvent(Func<bool> callback )
		{
			WinWindow.OnApplicationCloseTerminateHandler+=(callback);
		}

		public void RemoveAppClosedEvent(Func<bool> callback)
		{
			WinWindow.OnApplicationCloseTerminateHandler-=(callback);
		}

		public void Initialize(IntPtr hWnd,bool bfullscreen,bool bshow)
		{
			if (!Application.isEditor)
			{
				WinWindow.OnInitActive(hWnd,bfullscreen,bshow,-1,-1);
			}
		}

		/// <summary>
		/// 设置阴影
		/// </summary>
		public void SetWinShadow(IntPtr hWnd){
            if (!Application.isEditor)
            {
                WinWindow.SetWinShadow(hWnd);
            }

        }

		public void Release(){
			// Assigning null drops every cursor and close handler, including those added through
			// the Register methods, and this happens even in the editor; size and style handlers
			// stay attached.
			WinWindow.OnCursorChange            = null;
			WinWindow.OnApplicationCloseTerminateHandler = null;
			if (!Application.isEditor)
			{
				WinWindow.Release();
			}
		}

		public void ExitFullMode()
		{
			if (!Application.isEditor)
			{
				WinWindow.ExitFullScreen();
			}
		}

		public void ShowWnd(WStyle style,bool bRecovery = true){
			if (!Application.isEditor)
			{
				WinWindow.ShowWindow(style,0,0,0,0,true);
				WindowStyleEventArgs arg = new WindowStyleEventArgs();
				arg.Style = style;
		         // Raised after the native call and only outside the editor, so editor sessions
		         // never see this event.
		         onWindowStyleChanged.Raise(this, arg);
			}
		}

		public void AddNCHitTest(GameObject gObj)
		{
			if (!Application.isEditor)
			{
				WinWindow.AddNCHitTest(gObj);
			}
		}

		public void SetWindowTitle(string title)
		{
			if (!Application.isEditor)
			{
				WinWindow.SetWindowTitle(title);
			}
		}

		/// <summary>
		/// 设置窗口置顶
		/// </summary>
		public void SetTopWindow()
		{
            if (!Application.isEditor)
            {
                WinWindow.SetTopWindow();
            }
        }

    }
}
