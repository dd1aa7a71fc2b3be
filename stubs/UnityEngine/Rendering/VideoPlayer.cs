// Stand-in for Unity's engine (UnityEngine.dll): a video player (the scripts only name its namespace and type; nothing is played).
namespace UnityEngine.Video
{
    public partial class VideoPlayer : UnityEngine.Behaviour
    {
    }
}
