/*
 * Request body to rename a product for a player. It holds the player id, product id and new name,
 * written under the playerid, productid and newname keys. Each setter returns this, so the body is
 * built in one chain.
 */
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    public class LobbyRenameBody
    {

        [JsonProperty("playerid")]
        public int playerId;
        [JsonProperty("productid")]
        public string productId;
        [JsonProperty("newname")]
        public string newName;

        public LobbyRenameBody SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }

        public LobbyRenameBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }

        public LobbyRenameBody SetNewName(string name)
        {
            this.newName = name;
            return this;
        }
    }
}
