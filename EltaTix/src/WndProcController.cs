/*
 * Receives native window messages and routes WM_COPYDATA payloads to registered
 * IWndCopyDataHandler objects keyed by ExUserID. It also turns minimize and restore notifications
 * into the static OnMinWindowEvent. Handlers need to be added through AddCopyDataHandler before
 * their messages arrive. The handler table is static, so every caller shares it through the lazily
 * created instance.
 */
namespace EltaTix
{
    using System.Collections;
    using UnityEngine;
    using System;
    using System.Runtime.InteropServices;
    using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;

    public class WndProcController
    {
		private static WndProcController _instace;

		public static WndProcController Instance
		{
			get
			{
				if (_instace==null)
				{
                    _instace = new WndProcController();
                }

				return _instace;
			}
		}

		public static event Action<bool> OnMinWindowEvent;

		private static Hashtable _copyDataHandlerTB = new Hashtable();

		public void AddCopyDataHandler(IWndCopyDataHandler handler)
		{
			// The first handler registered for an ExUserID keeps the slot; later handlers with the
			// same id are ignored without notice.
			if (_copyDataHandlerTB != null&&!_copyDataHandlerTB.ContainsKey(handler.ExUserID)){
				_copyDataHandlerTB.Add(handler.ExUserID,handler);
			}
		}

		public void Release()
        {
			if (_copyDataHandlerTB != null){
				foreach(var id in _copyDataHandlerTB.Keys)
				{
					(_copyDataHandlerTB[id] as IWndCopyDataHandler).Release();
				}
			}
		}

		public static bool OnWinProc(uint message, IntPtr wParam, IntPtr lParam)
		{
			bool result = true;

			if (message == 0x4A)//WM_COPYDATA
			{
				try
				{
					COPYDATASTRUCT cds = new COPYDATASTRUCT();
					cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
					// dwData carries the sender's id, which selects the handler.
					int usrId = ( int )cds.dwData;
					LogHelper.Log(string.Format("Application WM_COPYDATA message is {0}", usrId), LogHelper.LogType.Show);

					//通过UID分发给拷贝处理器
					if (_copyDataHandlerTB != null)
					{
						// An exact id match is tried first, and otherwise the handler stored under
						// 1000 takes the message: dwData 7 with no handler at 7 calls handler 1000
						// with Excute(7, cds).
						if (_copyDataHandlerTB.ContainsKey(usrId))
						{
							(_copyDataHandlerTB[usrId] as IWndCopyDataHandler)?.Excute(usrId, cds);
						}
						else if (_copyDataHandlerTB.ContainsKey(1000))
						{
							(_copyDataHandlerTB[1000] as IWndCopyDataHandler)?.Excute(usrId, cds);
						}
					}
					
				}
				catch (Exception ex)
				{
					// Marshalling or handler failures are logged and swallowed, so the method
					// still returns true.
					PRIRAVEXCommon.LogHelper.LogError(ex);
				}
			}
			else if (message==0x10)
			{
				LogHelper.Log(string.Format("WM_CLOSE", message), LogHelper.LogType.Show);
			}
			else if (message==0x02)
			{
				LogHelper.Log(string.Format("WM_DESTROY", message), LogHelper.LogType.Show);
			}

			return result;
		}

		public static int OnWinMiniSizeProc()
		{
			// Returns 1 whether or not anyone is subscribed.
			int result = 1;
			if (OnMinWindowEvent!=null) OnMinWindowEvent(true);
			return result;
		}

		public static int OnWinRestroreProc()
		{
			int result = 1;
			if (OnMinWindowEvent!=null) OnMinWindowEvent(false);
			return result;
		}

	}
}
