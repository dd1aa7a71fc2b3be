// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the HTTP implementation an adapter sends through (the coroutine way; no file takes it).
namespace Retrofit.HttpImpl
{
    public interface HttpImplement
    {
    }
}
