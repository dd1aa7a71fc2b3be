/*
 * Request body for scoring a product: player, product, version and an integer score. The four
 * setters each return this, so callers can chain them in any order. A setter left uncalled leaves
 * null or zero in the body.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    [System.Serializable]
    public class SetScoreBody
    {

        [JsonProperty("playerid")]
        public int playerId;
        [JsonProperty("productid")]
        public string productId;
        [JsonProperty("score")]
        public int score;
        [JsonProperty("version")]
        public string version;


        public SetScoreBody SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }

        public SetScoreBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }

        public SetScoreBody SetVersion(string version)
        {
            this.version = version;
            return this;
        }

        public SetScoreBody SetScore(int score)
        {
            this.score = score;
            return this;
        }
    }
}
