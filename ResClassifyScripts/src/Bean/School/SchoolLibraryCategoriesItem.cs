/*
 * Reads one library category from JSON: a code path and a name, each field named exactly like its
 * key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ResClassify.Scripts.Bean.School
{
    public class SchoolLibraryCategoriesItem
    {
        [JsonProperty("target_code_path")]
        public string target_code_path;
        [JsonProperty("target_name")]
        public string target_name;
    }
}
