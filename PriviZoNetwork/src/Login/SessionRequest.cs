namespace PriviZo.Network.Login
{
    /// <summary>
    /// The session requester the session-using requests keep; SessionType gives the session
    /// types under the names the login plug-in uses.
    /// </summary>
    public class SessionRequest : SessionRequestBase
    {
        public static class SessionType
        {
            public const Login.SessionType REGISTER = Login.SessionType.Register;

            // The register panel's SMS code is asked for under a register session.
            public const Login.SessionType SendSms = Login.SessionType.Register;
        }
    }
}
