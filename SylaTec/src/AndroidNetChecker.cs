/*
 * Reports network reachability from Unity's Application.internetReachability. Record stores the
 * current value, and HasChanged compares against it and re-records on a difference, so each change
 * is reported once. Any reachable kind counts as network, and a switch between kinds also counts
 * as a change.
 */
using UnityEngine;

namespace SylaTec
{
    public class AndroidNetChecker : INetworkChecker
    {
        private NetworkReachability _recodeNetwork;

        public void Record()
        {
            _recodeNetwork = CurNetwork;
        }

        public bool HasChanged()
        {
            var result = _recodeNetwork != CurNetwork;
            if (result)
                Record();
            return result;
        }
        public bool HasNetwork()
        {
            return CurNetwork != NetworkReachability.NotReachable;
        }

        public NetworkReachability CurNetwork
        {
            get
            {
                return Application.internetReachability;
            }
        }
    }
}
