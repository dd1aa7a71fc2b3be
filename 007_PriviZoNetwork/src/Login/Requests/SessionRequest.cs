namespace PriviZo.Network.Login
{
    /// <summary>
    /// The session requester the session-using requests keep.
    /// </summary>
    public class SessionRequest : SessionRequestBase
    {
    }
}
