// Stand-in for Unity's engine (UnityEngine.dll): an audio clip placeholder (no samples).
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
    }
}
