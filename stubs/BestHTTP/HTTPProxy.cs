// Stand-in for BestHTTP (BestHTTP.dll): the proxy a request is sent through.
using System;

namespace BestHTTP
{
    public sealed class HTTPProxy
    {
        public Uri Address { get; set; }

        public HTTPProxy(Uri address)
        {
            Address = address;
        }
    }
}
