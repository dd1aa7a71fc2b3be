using CommonComponent;

namespace PriviZo.UniSender
{
    /// <summary>
    /// Sends a string to another window as WM_COPYDATA; the sending is CommonComponent's Sender.
    /// </summary>
    public class UniSender : Sender
    {
    }
}
