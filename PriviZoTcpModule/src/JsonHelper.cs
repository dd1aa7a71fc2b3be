using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
namespace PriviZo.TcpModule
{
    /// <summary>
    /// Json操作辅助类
    /// </summary>
    public class JsonHelper
    {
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
                catch (Exception e)
                {
					Debug.LogError(e);
                }
            }
            return false;
        }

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
                catch (Exception e)
                {
					Debug.LogError(e);
                }
            }
            return false;
        }

        public static bool WriteJson<T>(string jsonPath, T jsonObj)
        {
            try
            {
                string dirname = Path.GetDirectoryName(jsonPath);
                if (!Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }

                string text = JsonConvert.SerializeObject(jsonObj);
                File.WriteAllText(jsonPath, text);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return false;
        }
        
        public static string GetJObjStrValByKey(JObject jObj, string key)
        {
            string ret = string.Empty;
            JToken token;
            if (jObj.TryGetValue(key, out token))
            {
                ret = jObj[key].ToString();
            }
            return ret;
        }
        public static int GetJObjIntValByKey(JObject jObj, string key)
        {
            int ret = 0;
            JToken token;
            if (jObj.TryGetValue(key, out token))
            {
                int.TryParse(jObj[key].ToString(), out ret);
            }
            return ret;
        }
        public static JObject GetJObjByKey(JObject jObj, string key)
        {
            JObject ret = null;
            JToken token;
            if (jObj.TryGetValue(key, out token))
            {
                ret = JObject.Parse(jObj[key].ToString());
            }
            return ret;
        }
        public static float GetJObjFloatValByKey(JObject jObj, string key)
        {
            float ret = 0f;
            JToken token;
            if (jObj.TryGetValue(key, out token))
            {
                float.TryParse(jObj[key].ToString(), out ret);
            }
            return ret;
        }
        public static JArray GetJArrayByKey(JObject jObj, string key)
        {
            JArray ret = null;
            JToken token;
            if (jObj.TryGetValue(key, out token))
            {
                Debug.Log("## Uni Output ## cls:JsonHelper func:GetObjByKey info: obj json " + jObj[key].ToString()); 
                ret = JArray.Parse(jObj[key].ToString());
            }
            return ret;
        }


        /// <summary>
        /// 获取String字符串中第一个Json的长度
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetJsonLength(int startIndex, byte[] data)
        {
            int len = -1;
            if (data == null)
            {
                return len;
            }

            if (startIndex < 0 || startIndex > data.Length)
            {
                return len;
            }

            // 桟存储 { 
            int top = 0;
            bool inString = false;
            bool escaped = false;
            for (int i = startIndex; i < data.Length; i++)
            {
                if (inString)
                {
                    if (escaped)
                    {
                        escaped = false;
                    }
                    else if (data[i] == '\\')
                    {
                        escaped = true;
                    }
                    else if (data[i] == '"')
                    {
                        inString = false;
                    }
                    continue;
                }
                if (data[i] == '"')
                {
                    inString = true;
                }
                else if (data[i] == '{')
                {
                    top += 1;
                }
                else if (data[i] == '}')
                {
                    top -= 1;
                }
                if (top == 0)
                {
                    return i;
                }
            }
            return len;
        }
            
    }
}
