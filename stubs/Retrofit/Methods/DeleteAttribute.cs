// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): marks an interface method as a DELETE request to the path given.
namespace Retrofit.Methods
{
    public sealed class DeleteAttribute : MethodAttribute
    {
        public DeleteAttribute(string path)
            : base(Method.Delete, path)
        {
        }
    }
}
