/*
 * Reads a product's version record from JSON: version, introduction, update notes and release
 * time, keyed by product id. Absent keys leave the strings null and releaseTime at
 * DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class LobbyUpdateItem
    {
        [JsonProperty("productid")]
        public string productId;
        
        [JsonProperty("version")]
        public string version;

        /// <summary>
        /// 作者简介
        /// </summary>
        [JsonProperty("introduction")]
        public string introduction;

        /// <summary>
        /// 版本信息
        /// </summary>
        [JsonProperty("update_content")]
        public string updateInformation;

        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("releasetime")]
        public DateTime releaseTime;
    }
}
