// Stand-in for BestHTTP (BestHTTP.dll): authentication kinds for proxy credentials.
namespace BestHTTP
{
    public enum AuthenticationTypes
    {
        Unknown
    }
}
