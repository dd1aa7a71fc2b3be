// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.Networking
{
    public partial class DownloadHandler
    {
    }
}
