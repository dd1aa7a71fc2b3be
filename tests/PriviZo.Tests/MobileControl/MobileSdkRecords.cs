using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PriviZo.Tests.MobileControl
{
    // The phone's side of the "Mobile" SDK stand-in (stubs/WindowsHost/Mobile.c): what the SDK was sent, one line
    // a call, and the phone's events raised through the callbacks the program registered.
    public static class MobileSdkRecords
    {
        [DllImport("Mobile")]
        private static extern IntPtr MobileStandIn_Record(int i);

        [DllImport("Mobile")]
        public static extern int MobileStandIn_Raise(int type, string json, string data);

        public static int Count
        {
            get { int n = 0; while (MobileStandIn_Record(n) != IntPtr.Zero) n++; return n; }
        }

        public static List<string> Since(int start)
        {
            var lines = new List<string>();
            for (IntPtr p; (p = MobileStandIn_Record(start)) != IntPtr.Zero; start++)
                lines.Add(Marshal.PtrToStringAnsi(p));
            return lines;
        }
    }
}
