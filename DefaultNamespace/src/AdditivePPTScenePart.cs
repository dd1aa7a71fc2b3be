using Newtonsoft.Json.Linq;

namespace DefaultNamespace
{
    public class AdditivePPTScenePart
    {
        public AdditivePPTScenePartData PartData { get; } = new AdditivePPTScenePartData();

        public void Parse(JObject jObj)
        {
            PartData.Parse(jObj);
        }
    }
}
