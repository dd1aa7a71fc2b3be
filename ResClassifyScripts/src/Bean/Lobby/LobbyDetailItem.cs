/*
 * Holds one product's full detail as read from JSON: ids, name, author, rating values,
 * screenshots, release time, version and update text, tags, status flags and the caller's own
 * score. Each field is filled only from the key named in its JsonProperty. A key absent from the
 * reply leaves the field's default, so the arrays and the nested score object may be null. Rating
 * shows up twice: once as the plain score text here and again inside the nested score_info object.
 * Warning 649 is turned off for the rest of the file because these fields get values only through
 * the deserializer.
 */
using System;
using Newtonsoft.Json;
#pragma warning disable 649

namespace ResClassify.Scripts.Bean.Lobby
{
    [Serializable]
    public class LobbyDetailItem
    {
        [JsonProperty("productid")]
        public string productId;
        /// <summary>
        /// 资源id
        /// </summary>
        [JsonProperty("resid")]
        public string resDownloadId;
        /// <summary>
        /// Read from the productname key, so the C# name and the JSON key differ.
        /// </summary>
        [JsonProperty("productname")]
        public string name;
        /// <summary>
        /// author
        /// </summary>
        [JsonProperty("ownername")]
        public string author;
        /// <summary>
        /// 资源评分
        /// </summary>
        [JsonProperty("score")]
        public string score;
        
        /// <summary>
        /// 资源评分次数
        /// </summary>
        [JsonProperty("scorenumer")]
        public int scoreCount;
        
        /// <summary>
        /// Screenshot ids arrive as an array and stay null when the key is missing.
        /// </summary>
        [JsonProperty("screenshot")]
        public string[] bannerIds;
        
        /// <summary>
        /// 发布时间
        /// </summary>
        [JsonProperty("releasetime")]
        public DateTime releaseTime;
        
        /// <summary>
        /// 版本
        /// </summary>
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
        /// 是否收藏
        /// </summary>
        [JsonProperty("is_collected")]
        public int isCollected;
        
        /// <summary>
        /// 是否评分
        /// </summary>
        [JsonProperty("is_set_score")]
        public int isSetScore;
        
        /// <summary>
        /// 教育标签
        /// </summary>
        [JsonProperty("edu_tags")]
        public string[] eduTags;
        
        /// <summary>
        /// 资源标签
        /// </summary>
        [JsonProperty("game_tags")]
        public string[] gameTags;
        
        /// <summary>
        /// 图案id
        /// </summary>
        [JsonProperty("icon")]
        public string iconId;
        
        /// <summary>
        /// 我的评分
        /// </summary>
        [JsonProperty("player_score")]
        public int playerScore;

        /// <summary>
        /// 当前状态
        /// </summary>
        [JsonProperty("flag")]
        public int status;

        /// <summary>
        /// 审核信息
        /// </summary>
        [JsonProperty("statement")]
        public string failInfo;

        /// <summary>
        /// Nested rating breakdown deserialized into its own object; stays null when score_info is
        /// absent.
        /// </summary>
        [JsonProperty("score_info")]
        public LobbyScoreItem lobbyScoreItem;
    }
}
