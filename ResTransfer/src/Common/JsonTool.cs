/*
 * Converts objects to and from JSON text with one shared Newtonsoft settings object, so both
 * directions use the same property naming and date format. A nested contract resolver maps each
 * CLR property name to lower-case words joined by underscores. An ISO-style converter writes
 * dates. FromJson asks JsonValidate first and only parses text that looks like an object or array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
namespace ResTransfer.Common
{
    class JsonTool
    {
        /// <summary>
        /// Built once in the static constructor and shared by ToJson and FromJson; never reassigned
        /// afterwards.
        /// </summary>
        private static readonly JsonSerializerSettings settings;

        static JsonTool()
        {
            JsonSerializerSettings _settings = new JsonSerializerSettings()
            {
                ContractResolver = new TaldanexDefaultContractResolver(),
                Converters = new List<JsonConverter>
                {
                    new Newtonsoft.Json.Converters.IsoDateTimeConverter()
                   {
                      // FFF writes up to three fraction digits and drops trailing zeros; K adds
                      // the time zone offset, or Z for UTC values.
                      DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFK"
                   }
                }
            };

            settings = _settings;
        }

        /// <summary>
        /// 对象转为json
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToJson(object value)
        {
            try
            {
                // The shared settings are used here, so serialized names and dates match FromJson.
                return JsonConvert.SerializeObject(value, Formatting.None, settings);
            }
            catch (Exception e)
            {
                // Any serialization failure is logged and turned into an empty string, so callers
                // must check for "" instead of catching.
                Debug.LogError("GetJson Error:" + e.Message);
                return "";
            }
        }

        /// <summary>
        /// json串转为对象
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T FromJson<T>(string json)
        {
            // Text not wrapped in {} or [] gives default(T) without parsing; text that passes this
            // check but is malformed still throws from DeserializeObject.
            if (JsonValidate.IsJsonStart(json))
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            return default(T);
        }

        public class TaldanexDefaultContractResolver : DefaultContractResolver
        {
            protected override string ResolvePropertyName(string propertyName)
            {
                return ToLowerCaseWithUnderscores(propertyName);
            }


            private string ToLowerCaseWithUnderscores(string input)
            {
                if (input == null) return null;
                int length = input.Length;
                StringBuilder sb = new StringBuilder(length * 2);
                int resultLength = 0;
                bool wasPrevTranslated = false;
                for (int i = 0; i < length; i++)
                {
                    char c = input[i];
                    // A leading underscore is dropped, so "_Id" becomes "id".
                    if (i > 0 || c != '_')
                    {
                        if (char.IsUpper(c))
                        {
                            // An underscore goes before an upper-case letter only when the
                            // previous character was not upper-case and the output is neither
                            // empty nor already ending in '_': "UserName" becomes "user_name",
                            // while "IOS" becomes "ios".
                            if (!wasPrevTranslated && resultLength > 0 && sb[resultLength - 1] != '_')
                            {
                                sb.Append('_');
                                resultLength++;
                            }
                            c = char.ToLower(c);
                            wasPrevTranslated = true;
                        }
                        else
                        {
                            wasPrevTranslated = false;
                        }
                        sb.Append(c);
                        resultLength++;
                    }
                }
                // If nothing was written (empty input or a lone "_"), the input is returned
                // unchanged.
                return resultLength > 0 ? sb.ToString() : input;
            }
        }


    }
}
