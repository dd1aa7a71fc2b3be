/*
 * Builds a connection text for a mobile client by joining a base URL, a fresh random PIN, the
 * host's IPv4 addresses and fixed and settable tokens with '&'. One shared instance is reached
 * through Instance, and the IP list is cached in a field after the first lookup.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

#pragma warning disable 0618
namespace PriviZo.TcpModule
{
    public class ConnectMobileMgr
    {
        /// <summary>
        /// Created on the first read of Instance; the constructor is public, so separate instances
        /// can still be made.
        /// </summary>
        private static ConnectMobileMgr _instance;

        public static ConnectMobileMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConnectMobileMgr();
                }
                return _instance;
            }
        }

        string _urlstring = "http://connect.example/?";
        string _urlBluestring = "";
        string _urlOrderString = "ipfin&pcid";
        private string _urlServerString = "";
        string _urlIPString = "";

        public ConnectMobileMgr()
        {

        }

        public string UrlServerStrng
        {
            get
            {
                return _urlServerString;
            }

            set
            {
                _urlServerString = value;
            }
        }

        public string GetCodetext()
        {
            string str = string.Empty;
            string pinCode = GetRandomNum(10);
            // If no IPv4 address was found, the field stays empty, so the lookup runs again on the
            // next call.
            if (string.IsNullOrEmpty(_urlIPString))
                GetIPAdress();
            str = string.Format("{0}&{1}&{2}&{3}&{4}&{5}&", _urlstring, pinCode, _urlBluestring, _urlIPString, _urlOrderString, _urlServerString);
            return str;
        }

        private void GetIPAdress()
        {
            string hostName = Dns.GetHostName();
            _urlIPString = "";
            IPAddress[] addressList = Dns.GetHostAddresses(hostName);

            foreach (IPAddress ipA in addressList)
            {
                if (ipA.AddressFamily == AddressFamily.InterNetwork)
                {
                    // Several addresses are joined with '&', so they take several '&'-separated
                    // slots in the code text.
                    _urlIPString+= string.Format("{0}&", ipA.ToString());
                }

            }
            // Removes the final '&' so the separator added in GetCodetext is not doubled.
            if (_urlIPString.Length > 0)
                _urlIPString = _urlIPString.Substring(0, _urlIPString.Length -1);
        }

        private string GetRandomNum(int count)
        {
            string nums = string.Empty;
            using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < count; i++)
                {
                    rnd.GetBytes(buffer);
                    uint value = BitConverter.ToUInt32(buffer, 0);
                    if (i == 0)
                    {
                        // The first digit is kept in 1–9 so the PIN never starts with zero, e.g.
                        // value 17 gives 17 % 9 + 1 = 9.
                        nums += (value % 9 + 1).ToString();
                    }
                    else
                    {
                        nums += (value % 10).ToString();
                    }
                }
            }
            return nums;
        }
    }
}
