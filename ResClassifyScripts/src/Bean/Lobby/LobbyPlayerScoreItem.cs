/*
 * Reads one player's own score for a given product and version from JSON, storing the score key's
 * value in playerScore as a whole number.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class LobbyPlayerScoreItem
    {
        /// <summary>
        /// 资源id
        /// </summary>
        [JsonProperty("productid")]
        public string productId;
        
        /// <summary>
        /// 资源版本
        /// </summary>
        [JsonProperty("version")]
        public string version;
        
        /// <summary>
        /// 我的评分
        /// </summary>
        [JsonProperty("score")]
        public int playerScore;
    }
}
