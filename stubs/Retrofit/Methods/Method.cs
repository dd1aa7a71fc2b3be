// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the HTTP method of an interface method; its names are those of BestHTTP's HTTPMethods.
namespace Retrofit.Methods
{
    public enum Method
    {
        Get,
        Post,
        Put,
        Delete
    }
}
