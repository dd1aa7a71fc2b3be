/*
 * Detects network availability on Windows through sensapi and wininet, and tracks changes against
 * a stored status. Record stores the current reading. HasChanged compares a new reading with the
 * stored one and, when they differ, records again before returning true, so each change is
 * reported once.
 */
using SylaTec;
using System;
using System.Runtime.InteropServices;

namespace EltaTix
{
    public class WindowsNetChecker : INetworkChecker
    {

        /// <summary>
        /// The LAN flag value from IsNetworkAlive's connection description.
        /// </summary>
        const int LanNetworkConnectedFlag = 1;

        bool _curStatus = false;

        [DllImport("sensapi.dll")]
        private static extern bool IsNetworkAlive(out int connectionDescription);

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref IntPtr dwFlag, int dwReserved);

        public void Record()
        {
            _curStatus = HasNetwork();
        }
        public bool HasChanged()
        {
            bool hasChanged = (_curStatus != HasNetwork());
            if (hasChanged)
            {
                Record();
            }
            return hasChanged;
        }

        /// <summary>
        /// When IsNetworkAlive reports a live LAN connection, InternetGetConnectedState decides the
        /// result. Any other live connection type returns true directly, and a false from
        /// IsNetworkAlive returns false.
        /// </summary>
        public bool HasNetwork()
        {
            int connectDescription;

            bool result = IsNetworkAlive(out connectDescription);
            if (result && (connectDescription == LanNetworkConnectedFlag))
            {
                IntPtr state = new IntPtr();
                result = InternetGetConnectedState(ref state, 0);
            }
            return result;
        }
    }
}
