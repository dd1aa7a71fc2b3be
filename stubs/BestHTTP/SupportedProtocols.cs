namespace BestHTTP
{
    /// <summary>
    /// Protocols a connection can serve.
    /// </summary>
    internal enum SupportedProtocols
    {
        HTTP,
        WebSocket
    }
}
