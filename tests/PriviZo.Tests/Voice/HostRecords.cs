using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PriviZo.Tests.Voice
{
    // Reads what the native host stand-ins (stubs/WindowsHost: user32 and the process plug-in) were sent: one line a call.
    public static class HostRecords
    {
        [DllImport("user32.dll")]
        private static extern IntPtr HostStandIn_Record(int i);

        public static int Count
        {
            get { int n = 0; while (HostStandIn_Record(n) != IntPtr.Zero) n++; return n; }
        }

        public static List<string> Since(int start)
        {
            var lines = new List<string>();
            for (IntPtr p; (p = HostStandIn_Record(start)) != IntPtr.Zero; start++)
                lines.Add(Marshal.PtrToStringAnsi(p));
            return lines;
        }
    }
}
