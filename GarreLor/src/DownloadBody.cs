/*
 * Holds the JSON body returned for one resource, deserialized with Newtonsoft.Json: identifier,
 * title, preview map, untyped custom properties, per-key technical file info and life-cycle
 * fields. GetDependResList reads the dependency ids out of the untyped custom properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GarreLor
{
    [Serializable]
    internal class DownloadBody
    {
        [JsonProperty("identifier")]
        public string Identifier = string.Empty;

        [JsonProperty("title")]
        public string Title = string.Empty;

        [JsonProperty("preview")]
        public Dictionary<string, string> preview_info = new Dictionary<string, string>();

        /// <summary>
        /// Stays null when the JSON has no custom_properties key, which GetDependResList checks
        /// before indexing.
        /// </summary>
        [JsonProperty("custom_properties")]
        public Hashtable custom_properties;

        [JsonProperty("tech_info")]
        public Dictionary<string, Tech_infoItem> tech_info = new Dictionary<string, Tech_infoItem>();

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft.Json matches it by its field name,
        /// life_cycle.
        /// </summary>
        public Life_cycleItem life_cycle = new Life_cycleItem();

        /// <summary>
        /// Ids of the resources this one depends on ("guid[_LOD][_style]"), listed in
        /// custom_properties under "depend_res".
        /// </summary>
        public List<string> GetDependResList()
        {
            List<string> list = new List<string>();
            IEnumerable depends = custom_properties == null ? null : custom_properties["depend_res"] as IEnumerable;
            // A string is excluded because it is itself IEnumerable and would be split into
            // characters. A missing key makes the Hashtable indexer return null, which gives an
            // empty list.
            if (depends != null && !(depends is string))
            {
                foreach (object id in depends)
                {
                    list.Add(id.ToString());
                }
            }
            return list;
        }


        [Serializable]
        public class Tech_infoItem
        {
            public string location = string.Empty;

            public string format = string.Empty;

            public string md5 = string.Empty;

            public string entry = string.Empty;

            public long size;

            public bool printable;

            /// <summary>
            /// Starts as an empty list when the JSON has no requirements key.
            /// </summary>
            public List<Requirement> requirements = new List<Requirement>();

            [Serializable]
            public class Requirement
            {
                public string name = string.Empty;

                public string value = string.Empty;
            }
        }

        [Serializable]
        public class Life_cycleItem
        {
            public string version = string.Empty;

            public string last_update = string.Empty;

            public string create_time = string.Empty;

            public string status = string.Empty;

            public string creator = string.Empty;
        }
    }
}
