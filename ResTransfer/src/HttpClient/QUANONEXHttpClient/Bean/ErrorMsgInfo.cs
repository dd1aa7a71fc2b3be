/*
 * Exception carrying an error code, request URL, message text and the server's parsed error body.
 */
using System;

namespace ResTransfer.HttpClient.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class ErrorMsgInfo : Exception
    {
        public string code;
        public string url;
        public string message;
        public ResponseErrorMsgInfo responseErrorMsgInfo;
    }
}
