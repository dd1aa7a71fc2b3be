/*
 * Keeps one shared record of how a request ended. CatchException copies the request's state into
 * Result for Finished, Error, Aborted and the two timeout states. It logs the abort and timeout
 * cases and raises ONetworkError on Error. NetworkModule calls it for null responses and from
 * every download callback. Any other state leaves Result unchanged.
 */
using System;
using BestHTTP;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network
{
    internal class NetworkException
    {
        static object locker = new object();
        private static NetworkException _instance;

        private HTTPRequestStates _result;

        /// <summary>
        /// Created lazily. The second null check inside the lock stops two threads that both saw
        /// null from each creating an instance.
        /// </summary>
        public static NetworkException Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new NetworkException();
                        }
                    }
                }

                return _instance;
            }
        }

        public HTTPRequestStates Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Raised only for the Error state. It is a plain field, so assigning to it replaces
        /// earlier handlers.
        /// </summary>
        public UnityAction ONetworkError;

        public void CatchException(HTTPRequest orgRequest, HTTPResponse response)
        {
            // orgRequest must not be null. response is not read here, so a null response is fine.
            switch (orgRequest.State)
            {

                case HTTPRequestStates.Finished:
                    _result = orgRequest.State;
                    break;

                case HTTPRequestStates.Error:
                    string ErrorRequest = "## Unity Output Dev ## Request Finished with Error! ";
                    _result = orgRequest.State;
                    if (orgRequest.Exception != null)
                    {
                        ErrorRequest += orgRequest.Exception.Message + "\n" + orgRequest.Exception.StackTrace;
                    }

                    if (ONetworkError != null)
                    {
                        ONetworkError();
                    }
                    break;

                case HTTPRequestStates.Aborted:
                    _result = orgRequest.State;
                    Debug.Log("## Unity Output Dev ## CatchException Request Aborted!");
                    break;

                case HTTPRequestStates.ConnectionTimedOut:
                    _result = orgRequest.State;
                    Debug.Log("## Unity Output Dev ## CatchException Connection Timed Out!");
                    break;

                case HTTPRequestStates.TimedOut:
                    _result = orgRequest.State;
                    Debug.Log("## Unity Output Dev ## CatchException Processing the request Timed Out!");
                    break;
            }
        }
    }
}
