/*
 * Collects error code strings as static fields, each holding text identical to its own field name,
 * so code can compare a returned value against a field instead of a typed literal.
 */
namespace RallaTor.Scripts.ViewModel
{
    using PriviZo.Network.Login.Data;

    /// <summary>
    /// Has no instance members; every member is a static string.
    /// </summary>
    internal class SmsServerMessage
    {
        public static string REQUIRE_ARGUMENT = "REQUIRE_ARGUMENT";
        public static string INVALID_ARGUMENT = "INVALID_ARGUMENT";
        public static string PHONE_NUMBER_FORMAT_INVALID = "PHONE_NUMBER_FORMAT_INVALID";
        public static string ORG_NOT_EXIST = "ORG_NOT_EXIST";
        public static string PHONE_HAS_REGISTER = "PHONE_HAS_REGISTER";
        public static string USER_NOT_EXIST = "USER_NOT_EXIST";
        public static string SMS_SEND_FAILURE = "SMS_SEND_FAILURE";
        public static string SMS_TYPE_INVALID = "SMS_TYPE_INVALID";
        public static string SMS_OVER_SUM = "SMS_OVER_SUM";
        public static string SMS_OVER_FREQUENT = "SMS_OVER_FREQUENT";
        public static string INVALID_COUNTRY_CODE = "INVALID_COUNTRY_CODE";
        public static string SESSION_EXPIRED = "SESSION_EXPIRED";
        public static string SESSION_TYPE_INVALID = "SESSION_TYPE_INVALID";
        public static string NO_PERMISSION_SEND_ISMS = "NO_PERMISSION_SEND_ISMS";
    }
}
