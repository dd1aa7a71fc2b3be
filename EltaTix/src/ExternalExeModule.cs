namespace EltaTix
{
    /// <summary>
    /// 托管程序列表：VoiceComponent's module under the editor's name
    /// </summary>
    public class ExternalExeModule : VoiceComponent.ExternalExeModule
    {
    }
}
