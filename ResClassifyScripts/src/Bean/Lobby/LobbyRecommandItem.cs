/*
 * Reads one recommended product from JSON: id, name, author, score and score count, release time,
 * online count, screenshot and version.
 */
using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class LobbyRecommandItem
    {
        [JsonProperty("productid")]
        public string productId;

        [JsonProperty("productname")]
        public string name;

        [JsonProperty("ownername")]
        public string author;

        [JsonProperty("scorenumber")]
        public double scoreCount;

        [JsonProperty("score")]
        public double score;

        /// <summary>
        /// A releasetime string that can't be read as a date makes deserialization throw.
        /// </summary>
        [JsonProperty("releasetime")]
        public DateTime releaseTime;
        
        [JsonProperty("online")]
        public int onlineCount;

        /// <summary>
        /// Filled from the screenshot key, read as a single string.
        /// </summary>
        [JsonProperty("screenshot")]
        public string iconId;

        [JsonProperty("version")]
        public string version;
    }
}
