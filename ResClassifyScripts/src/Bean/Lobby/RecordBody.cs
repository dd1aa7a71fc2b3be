/*
 * Request body pairing a player id with a product id. Both setters return the same instance, so
 * the body is filled in one chained call.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class RecordBody 
    {
        [JsonProperty("playerid")]
        public int playerId;

        [JsonProperty("productid")]
        public string productId;

        public RecordBody SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }

        public RecordBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }
    }
}
