using System;
using System.Runtime.InteropServices;
using System.Text;
using Common;
using VoiceComponent;

namespace CommonComponent
{
    /// <summary>
    /// Sends a command string to another process's window as WM_COPYDATA, from the main window.
    /// </summary>
    public class Sender
    {
        private static Sender _instance;

        public static Sender Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Sender();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The block is the command in UTF-16 with its terminating zero; it is freed once SendMessage returns.
        /// </summary>
        public void SendDataToHandle(IntPtr hWnd, string data)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(data + "\0");
            COPYDATASTRUCT copyData = new COPYDATASTRUCT();
            copyData.dwData = (IntPtr)MessageType.MSG_NONE;
            copyData.cbData = bytes.Length;
            copyData.lpData = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, copyData.lpData, bytes.Length);
            Win32.SendMessage(hWnd, Win32.WM_COPYDATA, UniReciever.Instance.MainWindowHandle, ref copyData);
            Marshal.FreeHGlobal(copyData.lpData);
        }
    }
}
