using System;

using BestHTTP.Extensions;

namespace BestHTTP
{
    /// <summary>
    /// Request states. NDHttpManager.States must map every value that State may read back.
    /// </summary>
    [Obsolete]
    public enum HTTPRequestStates
    {
        /// <summary>
        /// The request is in its initial state. The user set and modify it.
        /// </summary>
        Initial,

        /// <summary>
        /// The plugin queued up for processing. Waiting for an available connection.
        /// </summary>
        Queued,

        /// <summary>
        /// Processing of the request is started. The plugin sends out the request to the server, and/or receive and process the responses.
        /// </summary>
        Processing,

        /// <summary>
        /// The full response received from the server.
        /// </summary>
        Finished,

        /// <summary>
        /// Processing of the request failed.
        /// </summary>
        Error,

        /// <summary>
        /// Processing of the request is aborted.
        /// </summary>
        Aborted,

        /// <summary>
        /// The processing of the request is cancelled due exceeding the connection establish time limit.
        /// </summary>
        ConnectionTimedOut,

        /// <summary>
        /// The request has not finished in the given time.
        /// </summary>
        TimedOut
    }
}
