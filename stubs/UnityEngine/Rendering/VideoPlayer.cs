// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.Video
{
    public class VideoPlayer : UnityEngine.Behaviour
    {
    }
}
