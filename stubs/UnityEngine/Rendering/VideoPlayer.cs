// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.Video
{
    public partial class VideoPlayer : UnityEngine.Behaviour
    {
    }
}
