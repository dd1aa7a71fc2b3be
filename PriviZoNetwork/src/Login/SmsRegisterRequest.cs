namespace PriviZo.Network.Login
{
    /// <summary>
    /// The name the login plug-in registers by SMS under: the session-using SMS registration.
    /// </summary>
    public class SmsRegisterRequest : SmsRegisterRequestSession
    {
    }
}
