using System.Collections;
using UnityEngine;

namespace SylaTec
{
    public class PingNetChecker : INetworkChecker
    {
        private const string ServerIP = "163.177.151.110";
        private bool _preStatus = true;
        private bool _curStatus = true;

        public IEnumerator CheckNetStatus()
        {
            WaitForSeconds pingSecond = new WaitForSeconds(1);
            WaitForSeconds deltaSecond = new WaitForSeconds(3);
            while (true)
            {
                // The loop waits 3 seconds before each ping.
                yield return deltaSecond;

                Ping ping = new Ping(ServerIP);
                float pingTime = 0;
                while (!ping.isDone)
                {
                    yield return pingSecond;
                    // The ping is polled once per second and counted as failed after about 4
                    // seconds without completing.
                    if (pingTime  > 3)
                    {
                        _curStatus = false;
                        break;
                    }
                    pingTime++;
                }
                

                // A ping that completes, even late, marks the network as available.
                if (ping.isDone)
                {
                    _curStatus = true;
                }
                ping.DestroyPing();
            }
        }

        public void Record()
        {
            _preStatus = _curStatus;
        }

        public bool HasChanged()
        {
            var result = _preStatus != _curStatus;
            if (result)
                Record();

            return result;
        }

        public bool HasNetwork()
        {
            return _curStatus;
        }
    }
}
