// Stand-in for BestHTTP (BestHTTP.dll): a response's Content-Range; callers only test it for null.
namespace BestHTTP
{
    public sealed class HTTPRange
    {
    }
}
