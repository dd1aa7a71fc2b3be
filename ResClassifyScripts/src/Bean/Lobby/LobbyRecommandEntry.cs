/*
 * Reads one base item plus a list of recommended items from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class LobbyRecommandEntry
    {
        [JsonProperty("base")]
        public LobbyRecommandItem templateItem;

        [JsonProperty("recommand")]
        public List<LobbyRecommandItem> items;

        /// <summary>
        /// Returns the deserialized list itself, which is null if the key was absent.
        /// </summary>
        public List<LobbyRecommandItem> GetItems()
        {
            return items;
        }
    }
}
