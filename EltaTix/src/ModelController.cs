namespace EltaTix
{
    public class ModelController
    {
        public static ModelController Instance { get; } = new ModelController();

        public void Initialize()
        {
            ModelManager.Instance.Release();
        }

        public void OnReceiveModel(int type, string json)
        {
            ModelManager.Instance.CreateModel(json, null);
        }
    }
}
