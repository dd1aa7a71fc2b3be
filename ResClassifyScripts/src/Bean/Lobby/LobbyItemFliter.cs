/*
 * Collects query values for a product listing: player, search words, type, page, page size and
 * sort text. Each setter returns the same object, so a filter is built in one chain. These are
 * plain properties without JsonProperty, so Newtonsoft would use the property names as written.
 */
namespace ResClassify.Scripts.Bean.Lobby
{
    public class LobbyItemFliter
    {
        public int playerId { get; set; }
        public string words { get; set; }
        public string type { get; set; }
        public int page { get; set; }
        public int size { get; set; }
        public string sorts { get; set; }

        public LobbyItemFliter SetPlayerId(int playerId)
        {
            this.playerId = playerId;
            return this;
        }

        public LobbyItemFliter SetType(string type)
        {
            this.type = type;
            return this;
        }

        public LobbyItemFliter SetWords(string words)
        {
            this.words = words;
            return this;
        }

        public LobbyItemFliter SetPage(int page)
        {
            this.page = page;
            return this;
        }

        public LobbyItemFliter SetSize(int size)
        {
            this.size = size;
            return this;
        }

        public LobbyItemFliter SetSorts(string sorts)
        {
            this.sorts = sorts;
            return this;
        }
    }
}
