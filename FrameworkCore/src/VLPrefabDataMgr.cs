using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace FrameworkCore
{
    /// <summary>
    /// The objects of a template file such as Launcher.config: a JSON object of object names, each
    /// an object of VLComponent type names, each an object of that component's field values.
    /// </summary>
    public class VLPrefabDataMgr
    {
        private readonly Dictionary<string, Dictionary<string, JObject>> _objects;

        private VLPrefabDataMgr(Dictionary<string, Dictionary<string, JObject>> objects)
        {
            _objects = objects;
        }

        public Dictionary<string, Dictionary<string, JObject>> Objects
        {
            get { return _objects; }
        }

        /// <summary>
        /// Returns null, and logs why, when the file is missing, empty or not of that form.
        /// </summary>
        public static VLPrefabDataMgr ReadTemplateFile(string path)
        {
            try
            {
                var objects = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, JObject>>>(File.ReadAllText(path));
                if (objects == null)
                {
                    Debug.LogError(string.Format("VLPrefabDataMgr: {0} is empty.", path));
                    return null;
                }
                return new VLPrefabDataMgr(objects);
            }
            catch (Exception ex)
            {
                Debug.LogError(string.Format("VLPrefabDataMgr: {0} is not read: {1}", path, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Writes the objects to path in the same form; null settings are Json.NET's defaults.
        /// </summary>
        public void WriteFile(string path, JsonSerializerSettings settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(_objects, Formatting.Indented, settings));
        }
    }
}
