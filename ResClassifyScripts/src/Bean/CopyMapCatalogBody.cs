/*
 * Holds one name, which Json.NET writes and reads under the JSON key "name".
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean
{
    [System.Serializable]
    public class CopyMapCatalogBody
    {
        [JsonProperty("name")]
        public string name;

        public CopyMapCatalogBody(string name)
        {
            this.name = name;
        }
    }
}
