/*
 * Decides whether a string can be JSON text by its first and last characters after trimming line
 * breaks and spaces; the body between them is not checked.
 */
using System;

namespace ResTransfer.Common
{
    /// <summary>
    /// """
    /// json序列化格式验证
    /// """
    /// </summary>
    class JsonValidate
    {

        public static bool IsJsonStart(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                json = json.Trim('\r', '\n', ' ');
                if (json.Length > 1)
                {
                    char head = json[0];
                    char end = json[json.Length - 1];
                    // "{}" and "[1]" pass, while "{" and "[}" fail.
                    return (head == '{' && end == '}') || (head == '[' && end == ']');
                }
            }

            return false;
        }
    }
}
