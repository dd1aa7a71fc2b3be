namespace EltaTix
{
    // Launcher messages (id 2001): the block goes to the launcher's data handler as it came.
    public class WndCopyDataLauncherHandler : WndCopyDataDefaultHandler
    {
    }
}
