namespace SylaTec.LO
{
    /// <summary>
    /// Loads a native library and calls its functions by name: VoiceComponent's DllManager,
    /// under the name RenderSdkApi uses.
    /// </summary>
    public class DllManager : VoiceComponent.DllManager
    {
    }
}
