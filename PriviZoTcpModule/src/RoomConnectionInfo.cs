namespace PriviZo.TcpModule
{
    /// <summary>
    /// The room server's answer to the connection request: where to connect and the code to register with.
    /// </summary>
    public class RoomConnectionInfo
    {
        public string domain;
        public string ip;
        public string port;
        public string secureCode;
    }
}
