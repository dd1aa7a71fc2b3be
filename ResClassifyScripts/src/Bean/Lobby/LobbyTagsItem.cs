/*
 * Reads an array of tag strings from the tags key.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    [System.Serializable]
    public class LobbyTagsItem
    {
        [JsonProperty("tags")]
        public string[] tags;
    }
}
