using System;
using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// The program's main window, the one that other processes are told to send their messages to.
    /// </summary>
    public class UniReciever
    {
        private static UniReciever _instance;
        private IntPtr _mainWindowHandle = IntPtr.Zero;

        [DllImport("user32.dll")]
        private static extern IntPtr GetActiveWindow();

        public static UniReciever Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UniReciever();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Looked up once, on first use.
        /// </summary>
        public IntPtr MainWindowHandle
        {
            get
            {
                if (_mainWindowHandle == IntPtr.Zero)
                {
                    _mainWindowHandle = GetActiveWindow();
                }
                return _mainWindowHandle;
            }
        }
    }
}
