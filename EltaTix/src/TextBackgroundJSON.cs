/*
 * Reads and writes one integer setting, the "TextBackground" key in a JSON file under
 * StreamingAssets. ReadJson returns 0 when the file, its content or the key is missing, or when
 * parsing fails, and logs any exception. WriteJson changes only an existing file: it replaces the
 * key's value with the number as a string and rewrites the whole file.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EltaTix {
    class TextBackgroundJson {
        public static int ReadJson() {
            string jsonPath = Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/TextBackground/TextBackgroundData.json");
            int jsonResult = 0;
            try {
                if (File.Exists(jsonPath)) {
                    string jsonString = File.ReadAllText(jsonPath);
                    if (!string.IsNullOrEmpty(jsonString)) {
                        JObject json = JObject.Parse(jsonString);
                        if (json != null) {
                            JToken token = null;
                            if (json.TryGetValue("TextBackground", out token)) {
                                // WriteJson stores the value as a string, and parsing ToString
                                // accepts both "3" and 3. A non-integer value throws, is logged,
                                // and leaves the result at 0.
                                jsonResult = int.Parse(token.ToString());
                            }
                        }
                    }
                }
            } catch (Exception e) {
                Debug.LogError("TextBackgroundJson  Method ## ReadJson :" + e);
            }
            return jsonResult;
        }

        public static void WriteJson(int value) {
            string jsonPath = Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/TextBackground/TextBackgroundData.json");
            try {
                // A missing file is never created; the write is skipped silently.
                if (File.Exists(jsonPath)) {
                    StreamReader sr = new StreamReader(jsonPath);
                    JsonReader reader = new JsonTextReader(sr);
                    JObject json = (JObject) JToken.ReadFrom(reader);
                    // Stored as a string, so 5 is written as "5".
                    json["TextBackground"] = value.ToString();
                    // The reader is closed before a StreamWriter reopens the same path for
                    // writing.
                    reader.Close();
                    StringWriter sw = new StringWriter();
                    JsonTextWriter writer = new JsonTextWriter(sw);
                    json.WriteTo(writer);
                    writer.Flush();
                    // This StreamWriter overwrites the file instead of appending.
                    StreamWriter file = new StreamWriter(jsonPath);
                    file.Write(sw.ToString());
                    file.Flush();
                    file.Close();
                    writer.Close();
                    sw.Close();
                }
            } catch (Exception e) {
                Debug.LogError("TextBackgroundJson Method ## WriteJson :" + e);
            }
        }
    }
}
