 /*
  * Holds the shapes that server replies and errors are read into: BaseEntry wraps one page of
  * items with its counts, and ErrorMsgInfo is an exception that can carry a parsed
  * ResponseErrorMsgInfo body along with a code and a url.
  */
 using System;
using System.Collections.Generic;

namespace ResClassify.Scripts.Bean
{
    public class BaseEntry<T>
    {
        [Newtonsoft.Json.JsonProperty("limit")]
        public String limit;


        [Newtonsoft.Json.JsonProperty("total_count")]
        public Int32 total;


        [Newtonsoft.Json.JsonProperty("item_count")]
        public Int32 itemCount;


        [Newtonsoft.Json.JsonProperty("items")]
        public List<T> items;

        /// <summary>
        /// Returns the same list object that was deserialized, so changes to it change this entry;
        /// it is null when the reply had no items key.
        /// </summary>
        public List<T> GetItem()
        {
            return items;
        }
    }

    /// <summary>
    /// Exception.Message gives its own message field; code and url are public fields, not part of
    /// the exception state.
    /// </summary>
    [Serializable]
    public class ErrorMsgInfo : Exception
    {
        public string code;
        public string url;
        public string message;
        public ResponseErrorMsgInfo responseErrorMsgInfo;
        public override string Message { get { return message ?? base.Message; } }
    }

    [System.Serializable]
    public class ResponseErrorMsgInfo
    {
        const string VR_LIFE_RESOURCE_NOT_EXIST = "VR_LIFE/RESOURCE_NOT_FOUND";
        const string LC_RESOURCE_NOT_EXIST = "LC/RESOURCE_NOT_FOUND";

        const string LOBBY_ALREADY_SET_SCORE = "EDBOX_LOBBY/ALLREADY_SET_SCORE";
        const string LOBBY_INVALID_ARGUMENT = "EDBOX_LOBBY/INVALID_ARGUMENT";
        const string LOBBY_RESID_NOT_EXIST = "EDBOX_LOBBY/PRODUCTID_NOT_EXIST";
        const string LOBBY_ERROR = "EDBOX_LOBBY/ERROR";
        const string LOBBY_REQUEST_ERROR = "ACTION/REQUEST_ERROR";

        /// <summary>
        /// These fields carry no JsonProperty attributes, so Newtonsoft matches them to JSON keys
        /// by field name, such as host_id and request_id.
        /// </summary>
        public string code;
        public string detail;
        public string host_id;
        public string message;
        public string request_id;
        public string server_time;

        /// <summary>
        /// True only for the two resource-not-found codes; the lobby codes and a null code give
        /// false.
        /// </summary>
        public bool IsResourceNotFound()
        {
            return code == VR_LIFE_RESOURCE_NOT_EXIST || code == LC_RESOURCE_NOT_EXIST;
        }
    }
}
