using System;

namespace BestHTTP.Extensions
{
    [Obsolete]
    public interface IHeartbeat
    {
        /// <summary>
        /// dif is the time elapsed since the previous update.
        /// </summary>
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
