// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): marks an interface method as a GET request to the path given.
namespace Retrofit.Methods
{
    public sealed class GetAttribute : MethodAttribute
    {
        public GetAttribute(string path)
            : base(Method.Get, path)
        {
        }
    }
}
