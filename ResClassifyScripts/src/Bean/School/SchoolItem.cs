/*
 * School id and name, read from the school_id and school_name JSON keys.
 */
namespace ResClassify.Scripts.Bean.School
{
    public class SchoolItem
    {
        [Newtonsoft.Json.JsonProperty("school_id")]
        public string school_id;
        [Newtonsoft.Json.JsonProperty("school_name")]
        public string school_name;
    }
}
