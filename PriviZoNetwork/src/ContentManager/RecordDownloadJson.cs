/*
 * Reads and writes a single object as a JSON text file through Json.NET. I/O and parse exceptions
 * become a logged error and a false return instead of being thrown.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using UnityEngine;

namespace PriviZo.Network.ContentManager
{
    public class RecordDownloadJson
    {
        /// <summary>
        /// 加载json
        /// </summary>
        /// <param name="jsonPath"></param>
        /// <param name="jsonObj"></param>
        /// <returns></returns>
        public static bool LoadJson<T>(string jsonPath, out T jsonObj)
        {
            // Set before any exit, so a false return leaves the default value, which is null for
            // reference types.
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

        /// <summary>
        /// 写入json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonPath"></param>
        /// <param name="jsonObj"></param>
        /// <returns></returns>
        public static bool WriteJson<T>(string jsonPath, T jsonObj)
        {
            try
            {
                string content = JsonConvert.SerializeObject(jsonObj);
                // WriteAllText replaces any content already in the file.
                File.WriteAllText(jsonPath, content);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            return false;
        }
    }
}
