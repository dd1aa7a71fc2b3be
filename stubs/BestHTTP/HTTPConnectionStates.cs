namespace BestHTTP
{
    /// <summary>
    /// Lifecycle of one connection, from creation to recycling, abort, timeout or close.
    /// </summary>
    internal enum HTTPConnectionStates
    {
        //Connection object create, it has a request assigned, but Processthread not started yet.
        Initial,
        //The connection is being use by a thread.
        Processing,
        Redirected,
        //Connection upgraded to an other protocol. Until this state the connection handled by the plugin, this and later states handled by other parties.
        Upgraded,
        // Communication with other party.
        WaitForProtocolShutdown,
        //Connection recycled, its thread stopped. Able to process new request.
        WaitForRecycle,
        /// <summary>
        /// Free means the connection can take a new request.
        /// </summary>
        Free,
        //Soft close or Abort called, but communication with serever or connecting not yet aborted.
        AbortRequested,
        //Communication with server or connecting process exceeds timeout value.
        TimedOut,
        //Connection object encountered an error while processing up, the thread closed and the connection object not able to process other requests.
        Closed
    }
}
