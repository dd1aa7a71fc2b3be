namespace EltaTix
{
    using Newtonsoft.Json;

    public class Model
    {
        public class ModelInfo
        {
            public string ResID;
        }

        public ModelInfo Data { get; private set; }

        public void Create(string json)
        {
            Data = JsonConvert.DeserializeObject<ModelInfo>(json) ?? new ModelInfo();
        }
    }
}
