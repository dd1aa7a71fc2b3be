// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): marks an interface method as a POST request to the path given.
namespace Retrofit.Methods
{
    public sealed class PostAttribute : MethodAttribute
    {
        public PostAttribute(string path)
            : base(Method.Post, path)
        {
        }
    }
}
