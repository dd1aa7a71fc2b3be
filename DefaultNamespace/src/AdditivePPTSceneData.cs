using System;
using Newtonsoft.Json.Linq;

namespace DefaultNamespace
{
    /// <summary>
    /// The name and update time of an additive scene, from its config's SceneName and UpdateTime.
    /// </summary>
    public class AdditivePPTSceneData
    {
        public string SceneName;
        public DateTime UpdateTime;

        public void Parse(JObject jObj)
        {
            SceneName = jObj.Value<string>("SceneName") ?? SceneName;
            UpdateTime = jObj.Value<DateTime?>("UpdateTime") ?? UpdateTime;
        }
    }
}
