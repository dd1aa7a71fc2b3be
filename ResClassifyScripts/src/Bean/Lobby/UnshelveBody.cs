/*
 * Request body naming a player and a product under playerid and productid. Each setter returns the
 * same instance, so calls chain.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class UnshelveBody
    {

        [JsonProperty("playerid")]
        public int playerId;
        [JsonProperty("productid")]
        public string productId;

        public UnshelveBody SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }

        public UnshelveBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }
    }
}
