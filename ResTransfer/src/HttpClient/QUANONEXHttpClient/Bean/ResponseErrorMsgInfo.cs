/*
 * Holds the fields of an error body returned by the server (code, detail, host and request ids,
 * message and server time) as public fields, and keeps the known error-code strings as constants.
 * Both classes here are marked [Serializable].
 */
using System;

namespace ResTransfer.HttpClient.QUANONEXHttpClient.Bean
{
    [Serializable]
    public class ResponseErrorMsgInfo
    {
        private const string VR_COPYMAP_TITLE_ILLEGAL = "VR_LIFE/VR_COPYMAP_TITLE_ILLEGAL";
        private const string VR_COPYMAP_NOT_EXISTS = "VR_LIFE/VR_COPYMAP_NOT_EXISTS";
        private const string VR_COPYMAP_DESCRIPTION_ILLEGAL = "VR_LIFE/VR_COPYMAP_DESCRIPTION_ILLEGAL";
        private const string VR_COPYMAP_CATALOG_NAME_ILLEGAL = "VR_LIFE/VR_COPYMAP_CATALOG_NAME_ILLEGAL";
        private const string CATALOG_SERVICE_NAME_IS_EXIST = "VR_LIFE/CATALOG_SERVICE_NAME_IS_EXIST";

        private const string VR_COPYMAP_RESOURCE_SESSION_NOT_EMPTY = "VR_LIFE/VR_COPYMAP_RESOURCE_SESSION_NOT_EMPTY";
        private const string VR_COPYMAP_RESOURCE_DENTRY_NOT_EMPTY = "VR_LIFE/VR_COPYMAP_RESOURCE_DENTRY_NOT_EMPTY";
        private const string VR_COPYMAP_RESOURCE_VERSION_NOT_EMPTY = "VR_LIFE/VR_COPYMAP_RESOURCE_VERSION_NOT_EMPTY";
        private const string VR_COPYMAP_RESOURCE_ID_NOT_EMPTY = "VR_LIFE/VR_COPYMAP_RESOURCE_ID_NOT_EMPTY";
        private const string VR_COPYMAP_USER_MISMATCH = "VR_LIFE/VR_COPYMAP_USER_MISMATCH";

        public string code;
        public string detail;
        public string host_id;
        public string message;
        public string request_id;
        public string server_time;

        /// <summary>
        /// True only when code equals the catalog-name-exists constant exactly. Comparison is
        /// ordinal and case-sensitive, and a null code gives false.
        /// </summary>
        public bool IsCatalogNameExist()
        {
            return code == CATALOG_SERVICE_NAME_IS_EXIST;
        }
    }
}
