// Stand-in for Unity's engine (UnityEngine.dll): a ping of the address, sent off the main thread with .NET's Ping; it is done, with its round-trip time, once an echo reply has come back, and a ping that gets no reply never completes
using System.Net.NetworkInformation;
using System.Threading;

namespace UnityEngine
{
    public sealed partial class Ping
    {
        const int TimeoutMilliseconds = 5000;

        volatile bool done;
        int roundTrip = -1;

        public Ping(string address)
        {
            ip = address;
            ThreadPool.QueueUserWorkItem(Send);
        }

        public string ip { get; private set; }

        public bool isDone { get { return done; } }

        // The round-trip time in milliseconds, -1 until the reply has come.
        public int time { get { return done ? roundTrip : -1; } }

        public void DestroyPing() { }

        void Send(object state)
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    PingReply reply = ping.Send(ip, TimeoutMilliseconds);
                    if (reply.Status == IPStatus.Success)
                    {
                        roundTrip = (int)reply.RoundtripTime;
                        done = true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
