/*
 * Request body assigning tag text to a product. The tags key carries one string, not an array, and
 * both setters return this for chaining.
 */
using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Lobby
{
    [Serializable]
    public class SetTagBody
    {
        [JsonProperty("productid")]
        public string productId;
        
        [JsonProperty("tags")]
        public string tag;

        public SetTagBody SetTag(string tag)
        {
            this.tag = tag;
            return this;
        }
        
        public SetTagBody SetId(string productId)
        {
            this.productId = productId;
            return this;
        }
    }
    
}
