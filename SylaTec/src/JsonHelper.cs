/*
 * Reads and writes JSON with Newtonsoft. One method wraps a string array, two load a config into a
 * JObject or a typed object, and one saves an object as UTF-8 JSON. Read and write exceptions are
 * caught and logged, leaving null, the default value or no file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using UnityEngine;

namespace SylaTec
{
    public static class JsonHelper
    {
        public static string PackArray2Json(string[] strs, string key)
        {
            string json = string.Empty;
            // A null array gives an empty string, while an empty array gives [].
            if (strs == null)
            {
                return json;
            }

            JObject jo = new JObject();
            JArray ja = new JArray();
            for (int i = 0; i < strs.Length; i++)
            {
                ja.Add(strs[i]);
            }

            json = ja.ToString();

            // Without a key, the bare array text is returned. With key k, the array is wrapped in
            // an object whose k property holds it.
            if (!string.IsNullOrEmpty(key))
            {
                jo[key] = ja;
                json = jo.ToString();
            }

            return json;
        }

        public static JObject ParseConfig(string path)
        {
            JObject json = null;
            // On Android, reading is tried without the file check. Every platform except Windows
            // reads through WWWUtility.LoadTextSync.
            if (File.Exists(path) || PlatformUtility.IsAndroid)
            {
                try
                {
                    string json_cotent;
                    if (PlatformUtility.IsWindows)
                    {
                        json_cotent = File.ReadAllText(path);
                    }
                    else
                    {
                        json_cotent = WWWUtility.LoadTextSync(path);
                    }
                    // Empty or malformed text throws here and is caught, so the result stays null.
                    json = JObject.Parse(json_cotent);
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                }
            }
            return json;
        }

        public static TData LoadConfig<TData>(string path)
        {
            TData data = default(TData);
            if (File.Exists(path) || PlatformUtility.IsAndroid)
            {
                try
                {
                    string json = string.Empty;
                    if (PlatformUtility.IsWindows)
                    {
                        json = File.ReadAllText(path);
                    }
                    else
                    {
                        json = WWWUtility.LoadTextSync(path);
                    }

                    // Empty text leaves the default value instead of being deserialized.
                    if (!string.IsNullOrEmpty(json))
                    {
                        data = JsonConvert.DeserializeObject<TData>(json);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                }
            }

            return data;
        }

        public static void SaveConfig(object data, string path)
        {
            // Null data or an empty path returns without writing or logging.
            if (data == null || string.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                string json = JsonConvert.SerializeObject(data);
                string parentDir = Path.GetDirectoryName(path);
                // Missing parent folders are created first, and the write replaces any existing
                // file.
                if (parentDir != null && !Directory.Exists(parentDir))
                {
                    Directory.CreateDirectory(parentDir);
                }
                File.WriteAllBytes(path, System.Text.Encoding.UTF8.GetBytes(json));
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
    }
}
