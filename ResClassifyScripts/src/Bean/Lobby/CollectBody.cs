/*
 * Request body naming a player and a product. Each setter returns the same instance, so a body can
 * be filled in one chained call.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    [System.Serializable]
    public class CollectBody
    {

        [JsonProperty("playerid")]
        public int playerId;
        [JsonProperty("productid")]
        public string productId;

        public CollectBody SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }

        public CollectBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }
    }
}
