namespace EltaTix
{
    /// <summary>
    /// Launcher messages (id 2001): the block goes to the launcher's data handler as it came.
    /// </summary>
    public class WndCopyDataLauncherHandler : WndCopyDataDefaultHandler
    {
    }
}
