using Newtonsoft.Json.Linq;
using System.IO;
using Newtonsoft.Json;

namespace PriviZo.MobileControl
{

    public class JsonHelper
    {
        /// <summary>
        /// Returns false and logs for malformed input, and returns false for null or empty input;
        /// jsonObj is then default(T). The JSON literal null returns true with a default object.
        /// </summary>
        public static bool LoadJsonFromString<T>(string jsonValue, out T jsonObj)
        {
            jsonObj = default(T);
            if (!string.IsNullOrEmpty(jsonValue))
            {
                try
                {
                    jsonObj = JsonConvert.DeserializeObject<T>(jsonValue);
                    return true;
                }
                catch (System.Exception ex)
                {
                    PriviZo.MobileControl.Logger.LogError(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// A missing file returns false without logging. Read and parse errors are logged.
        /// </summary>
        public static bool LoadJsonFromFile<T>(string jsonPath, out T jsonObj)
        {
            jsonObj = default(T);
            if (File.Exists(jsonPath))
            {
                try
                {
                    jsonObj = JsonConvert.DeserializeObject<T>(File.ReadAllText(jsonPath));
                    return true;
                }
                catch (System.Exception ex)
                {
                    PriviZo.MobileControl.Logger.LogError(ex);
                }
            }
            return false;

        }

        /// <summary>
        /// Creates the parent directory first, then replaces any existing file.
        /// </summary>
        public static bool WriteJson<T>(string jsonPath, T jsonObj)
        {
            try
            {
                string jsonDir = Path.GetDirectoryName(jsonPath);
                if (!Directory.Exists(jsonDir))
                {
                    Directory.CreateDirectory(jsonDir);
                }
                string jsonValue = JsonConvert.SerializeObject(jsonObj);
                File.WriteAllText(jsonPath, jsonValue);
                return true;
            }
            catch (System.Exception ex)
            {
                PriviZo.MobileControl.Logger.LogError(ex);
            }
            return false;
        }

        /// <summary>
        /// A missing key gives an empty string. A present key gives its ToString, so object values
        /// come back as indented JSON text.
        /// </summary>
        public static string GetJObjStrValByKey(JObject jObj,string key)
        {
            string tmpStr = string.Empty;
            JToken tmpToken;
            if (jObj.TryGetValue(key, out tmpToken))
            {
                tmpStr = jObj[key].ToString();
            }

            return tmpStr;
        }

        /// <summary>
        /// A missing or non-integer value gives 0, so "12" gives 12 and "1.5" gives 0.
        /// </summary>
        public static int GetJObjIntValByKey(JObject jObj, string key)
        {
            int tmpValue = 0;
            JToken tmpToken;
            if (jObj.TryGetValue(key, out tmpToken))
            {
                int.TryParse(jObj[key].ToString(),out  tmpValue);
            }
            return tmpValue;
        }

        public static JObject GetJObjByKey(JObject jObj, string key)
        {
            JObject tmpJObj = null;
            JToken tmpToken;
            if (jObj.TryGetValue(key, out tmpToken))
            {
                // Round-trips through text, so the result is a separate copy, and a non-object
                // value makes Parse throw.
                tmpJObj = JObject.Parse(jObj[key].ToString());
            }
            return tmpJObj;
        }

        public static float GetJObjFloatValByKey(JObject jObj, string key)
        {
            float tmpFloat = 0;
            JToken tmpToken;
            if (jObj.TryGetValue(key, out tmpToken))
            {
                float.TryParse(jObj[key].ToString(),out tmpFloat);
            }
            return tmpFloat;
        }

        public static JArray GetJArrayByKey(JObject jObj, string key)
        {
            JArray jResultArray = null;
            JToken tmpToken;
            if (jObj.TryGetValue(key, out tmpToken))
            {
                Logger.Log("cls:JsonHelper func:GetObjByKey info: obj json " + jObj[key].ToString());
                jResultArray = JArray.Parse(jObj[key].ToString());
            }
            return jResultArray;
        }

        /// <summary>
        /// Returns the index of the brace that closes the object at startIndex, so "{a{}}" from 0
        /// gives 4. Returns -1 if the braces are unbalanced. Braces inside strings are counted too.
        /// A byte at startIndex other than '{' returns startIndex itself.
        /// </summary>
        public static int GetJsonLength(int startIndex, byte[] data)
        {
            int endIndex = -1;
            if(data == null || startIndex < 0 || startIndex > data.Length)
            {
                return endIndex;
            }
            int depth = 0;
            for(int i = startIndex;i < data.Length;i++)
            {
                if(data[i] == '{')
                {
                    depth++;
                }
                else if(data[i] == '}')
                {
                    depth--;
                }
                if(depth == 0)
                {
                    return i;
                }
            }
            return endIndex;
        }
    }
}
