using System;

namespace BestHTTP.Forms
{
    [Obsolete]
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,

        Unity
    }
}
