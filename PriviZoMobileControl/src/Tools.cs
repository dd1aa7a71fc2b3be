using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System;

namespace PriviZo.MobileControl
{
    public static class Tools
    {
        private static string _ipAddress;
        /// <summary>
        /// 返回默认IP地址
        /// </summary>
        /// <returns></returns>
        public static string GetIPAddress()
        {
            // The result is cached after the first call, so later adapter changes are not picked
            // up.
            if (string.IsNullOrEmpty(_ipAddress))
            {
                string HostName = Dns.GetHostName(); //得到主机名
                string strIPs = "";
                foreach (IPAddress address in Dns.GetHostAddresses(HostName))
                {
                    //从IP地址列表中筛选出IPv4类型的IP地址
                    //AddressFamily.InterNetwork表示此IP为IPv4,
                    //AddressFamily.InterNetworkV6表示此地址为IPv6类型
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // Joins every IPv4 address with '&', so two adapters give "a&b". The
                        // trailing '&' is cut below.
                        strIPs += string.Format("{0}&", address);
                    }
                }
                strIPs = strIPs.TrimEnd('&');

                _ipAddress = strIPs;
            }

            return _ipAddress;
        }


        /// <summary>
        /// Returns count decimal digits, and the first is never 0. For example, count 4 gives
        /// 1000–9999, and count 0 or less gives an empty string.
        /// </summary>
        public static string GetRandomNum(int count)
        {
            string result = string.Empty;
            System.Random ro = new System.Random();
            for (int i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    result += ro.Next(1, 10).ToString();
                }
                else
                {
                    result += ro.Next(0, 10).ToString();
                }
            }

            return result;
        }
    }
}
