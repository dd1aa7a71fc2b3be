namespace PRIRAVEXCommon.Platform
{
    /// <summary>
    /// SylaTec.PlatformUtility under this namespace's name.
    /// </summary>
    public class PlatformUtility : SylaTec.PlatformUtility
    {
    }
}
