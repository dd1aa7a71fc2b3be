/*
 * Adds up downloaded byte counts and, when polled after at least a second, hands the total since
 * the last report to one callback and raises NetSpeedTask's update event.
 */
namespace GarreLor
{
    using System;

    public class NetSpeedCalculate
    {
        private static NetSpeedCalculate instance;
        private long getNetByteSize;
        private Action<long> netSpeedActionGet;
        private TimeSpan ts;
        /// <summary>
        /// 0x3e8 is 1000, compared with elapsed milliseconds.
        /// </summary>
        private int waitTime = 0x3e8;
        private DateTime time_old = DateTime.Now;

        public static NetSpeedCalculate Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetSpeedCalculate();
                }
                return instance;
            }
        }

        /// <summary>
        /// The reported value is bytes per window, not per second: 3000 bytes counted over 1500 ms
        /// are passed on as 3000. The counter resets even when no callback is set.
        /// </summary>
        public void NetSpeedUpdate()
        {
            DateTime now = DateTime.Now;
            this.ts = now - this.time_old;
            if (this.ts.TotalMilliseconds >= this.waitTime)
            {
                NetSpeedTask.Instance.UpdateNetSpeed();
                if (this.netSpeedActionGet != null)
                {
                    this.netSpeedActionGet(this.CalculateNetSpeed());
                }
                this.getNetByteSize = 0L;
                this.time_old = now;
            }
        }

        public void GetNetSize(int netByteSize)
        {
            this.getNetByteSize += netByteSize;
        }

        public long CalculateNetSpeed()
        {
            return this.getNetByteSize;
        }

        public void GetAllDownLoadByteSize(Action<long> netSpeedAction)
        {
            // Replaces any earlier callback; only one is kept.
            this.netSpeedActionGet = netSpeedAction;
        }
    }
}
