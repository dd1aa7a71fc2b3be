using Newtonsoft.Json.Linq;

namespace DefaultNamespace
{
    /// <summary>
    /// One part of an additive scene: the bundle file Name.Extension beside the config.
    /// </summary>
    public class AdditivePPTScenePartData
    {
        public string Name;
        public string Extension;

        public void Parse(JObject jObj)
        {
            Name = jObj.Value<string>("Name");
            Extension = jObj.Value<string>("Extension");
        }
    }
}
