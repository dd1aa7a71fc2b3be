using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    /// <summary>
    /// One product in a lobby listing.
    /// </summary>
    public class LobbyItem
    {
        /// <summary>
        /// id
        /// </summary>
        [JsonProperty("productid")]
        public string productId;

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("productname")]
        public string name;

        /// <summary>
        /// owner
        /// </summary>
        [JsonProperty("ownername")]
        public string author;

        /// <summary>
        /// 评分，0，5
        /// </summary>
        [JsonProperty("score")]
        public double score;

        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("releasetime")]
        public DateTime releaseTime;

        /// <summary>
        /// 多少在线
        /// </summary>
        [JsonProperty("online")]
        public int onlineCount;

        /// <summary>
        /// banner
        /// </summary>
        [JsonProperty("icon")]
        public string iconUrl;

        /// <summary>
        /// dl资源uid
        /// </summary>
        [JsonProperty("resid")]
        public string id;
    }
}
