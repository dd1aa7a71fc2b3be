// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): marks an interface method as a PUT request to the path given.
namespace Retrofit.Methods
{
    public sealed class PutAttribute : MethodAttribute
    {
        public PutAttribute(string path)
            : base(Method.Put, path)
        {
        }
    }
}
