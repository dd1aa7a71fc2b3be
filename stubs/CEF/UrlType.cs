// Stand-in for the Chromium embedding (CEF web plugin): the kind of page a web component opens.
namespace CEF
{
    public enum UrlType
    {
        KH,
        TP,
    }
}
