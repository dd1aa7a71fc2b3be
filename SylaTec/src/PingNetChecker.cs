/*
 * Judges connectivity by pinging one address in an endless loop that the caller must drive as a
 * coroutine, which NetMonitor does. The loop writes _curStatus, while Record and HasChanged
 * compare it with the last recorded value, so each transition is reported once. Both flags start
 * true, so the network counts as available until a ping times out.
 */
using System.Collections;
using System.IO;
using UnityEngine;

namespace SylaTec
{
    public class PingNetChecker : INetworkChecker
    {
        private const string ServerIP = "163.177.151.110";
        // The address pinged: the one Config/NetCheck.json names, else ServerIP.
        private const string ConfigPath = "Config/NetCheck.json";
        /// <summary>
        /// Resolved once, when the instance is created.
        /// </summary>
        private readonly string _serverIP = LoadServerIP();
        private bool _preStatus = true;
        private bool _curStatus = true;

        public IEnumerator CheckNetStatus()
        {
            // Each cycle waits 3 seconds, then polls the ping once per second. Tracing the
            // counter: it must exceed 3, so the fifth one-second wait without an answer marks the
            // network down.
            WaitForSeconds pingSecond = new WaitForSeconds(1);
            WaitForSeconds deltaSecond = new WaitForSeconds(3);
            while (true)
            {
                yield return deltaSecond;

                Ping ping = new Ping(_serverIP);
                float pingTime = 0;
                while (!ping.isDone)
                {
                    yield return pingSecond;
                    if (pingTime  > 3)
                    {
                        _curStatus = false;
                        break;
                    }
                    pingTime++;
                }
                

                // Any finished ping, whatever its result, marks the network up.
                if (ping.isDone)
                {
                    _curStatus = true;
                }
                ping.DestroyPing();
            }
        }

        private class NetCheckConfig
        {
            public string ServerIP;
        }

        private static string LoadServerIP()
        {
            var config = JsonHelper.LoadConfig<NetCheckConfig>(Path.Combine(Application.streamingAssetsPath, ConfigPath));
            // A missing config or an empty ServerIP falls back to the constant.
            return string.IsNullOrEmpty(config?.ServerIP) ? ServerIP : config.ServerIP;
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
