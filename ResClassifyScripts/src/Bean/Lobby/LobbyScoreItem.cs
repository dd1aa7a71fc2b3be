using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    /// <summary>
    /// Rating breakdown per product; the five per-star counts sit next to the total count in
    /// scorenumber.
    /// </summary>
    public class LobbyScoreItem
    {
        /// <summary>
        /// 资源评分，0-5
        /// </summary>
        [JsonProperty("score")]
        public double score;

        /// <summary>
        /// 总评分人数
        /// </summary>
        [JsonProperty("scorenumber")]
        public int scoreCount;

        /// <summary>
        /// 评分为5的人数
        /// </summary>
        [JsonProperty("score5number")]
        public int scoreNum5;

        /// <summary>
        /// 评分为4的人数
        /// </summary>
        [JsonProperty("score4number")]
        public int scoreNum4;

        /// <summary>
        /// 评分为3的人数
        /// </summary>
        [JsonProperty("score3number")]
        public int scoreNum3;

        /// <summary>
        /// 评分为2的人数
        /// </summary>
        [JsonProperty("score2number")]
        public int scoreNum2;

        /// <summary>
        /// 评分为1的人数
        /// </summary>
        [JsonProperty("score1number")]
        public int scoreNum1;

        /// <summary>
        /// Score carried over from the previous version.
        /// </summary>
        [JsonProperty("last_version_score")]
        public double lastVerScore;
    }
}
