// Stand-in for the Chromium embedding (CEF web plugin): a response of the page a web component shows.
namespace CEF
{
    public class UrlResponse
    {
        public ResponseAct action;
        public bool result;
        public object data;
    }
}
