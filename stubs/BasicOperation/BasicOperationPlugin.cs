// Stand-in for BasicOperation (the editor's operation library): starts the library with its settings.
namespace BasicOperation
{
    public class BasicOperationPlugin
    {
        private static BasicOperationPlugin _instance;

        public static BasicOperationPlugin Instance
        {
            get { return _instance ?? (_instance = new BasicOperationPlugin()); }
        }

        public void Init(ConfigParams configParams)
        {
            ShortcutUtility.Config = configParams.shortcutConfig;
            TagLayerManager.Instance.SelectableLayerBinary = configParams.selectableLayerBinary;
            TagLayerManager.Instance.UnSelectableLayerBinary = configParams.unSelectableLayerBinary;
            CameraManager.Instance.Init(configParams.mainRenderCamera, configParams.gizmoLayerIdx);
            EditorObjectSelection.Instance.SetEnabled(true);
            EasyGizmoManager.Instance.LoadDefaultHandles(configParams.resourcePath);
        }
    }
}
