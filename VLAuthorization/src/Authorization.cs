using System;
using PriviZo.Network;

namespace VLAuthorization
{
    /// <summary>
    /// Signs requests with the signed-in user's MAC token. The nonce carries the server's time, worked
    /// out from the offset between the server and client clocks given at Init.
    /// </summary>
    public class Authorization
    {
        public static readonly Authorization Instance = new Authorization();

        private string accessToken;
        private string macKey;
        private TimeSpan serverOffset;

        public void Init(string accessToken, string macKey, DateTime serverTime, DateTime clientTime)
        {
            this.accessToken = accessToken;
            this.macKey = macKey;
            serverOffset = serverTime - clientTime;
        }

        /// <summary>
        /// The MAC covers the nonce, the method in upper case, the path with its query and the host.
        /// </summary>
        public string GetAuthorization(string method, string url, string host)
        {
            if (string.IsNullOrEmpty(accessToken) || string.IsNullOrEmpty(macKey))
                throw new InvalidOperationException("Authorization is not initialised");
            long serverMillis = (long)(DateTime.UtcNow + serverOffset - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            string nonce = serverMillis + ":" + MathMethods.GenerateCheckCode(8);
            return MathMethods.Authorization(accessToken, nonce, MathMethods.Hmac(macKey, nonce, method, url, host));
        }
    }
}
