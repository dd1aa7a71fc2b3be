// Stand-in for Unity's engine (UnityEngine.dll): an audio mixer asset; the scripts name the UnityEngine.Audio namespace.
namespace UnityEngine.Audio
{
    public partial class AudioMixer : Object
    {
    }
}
