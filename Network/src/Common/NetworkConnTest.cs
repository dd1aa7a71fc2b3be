using System.Net.NetworkInformation;

namespace Network.Common
{
    /// <summary>
    /// Whether the machine has a network connection the servers can be reached through.
    /// </summary>
    public static class NetworkConnTest
    {
        public static bool CheckServeStatus()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
