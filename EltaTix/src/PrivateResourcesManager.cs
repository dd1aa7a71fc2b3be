using System.IO;
using PriviZo.Network.ContentManager;

namespace EltaTix
{
    /// <summary>
    /// 个人资源（下载到本地的资源）：once the settings are loaded, the download records under the
    /// download directory are read back, so finished downloads are known and unfinished ones can
    /// go on.
    /// </summary>
    public class PrivateResourcesManager
    {
        private static PrivateResourcesManager _instance = null;

        public static PrivateResourcesManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PrivateResourcesManager();
                }
                return _instance;
            }
        }

        public void Init()
        {
            PublicSettingManager.Instance.OnLoadCompletedEvent += OnSettingLoaded;
        }

        private void OnSettingLoaded(object sender, PublicSettingArgs e)
        {
            PublicSettingManager.Instance.OnLoadCompletedEvent -= OnSettingLoaded;
            string resourcesDirectory = e.Model.downloadDirectory;
            if (!string.IsNullOrEmpty(resourcesDirectory))
            {
                // The records' folder is read at once and written on each download's progress.
                Directory.CreateDirectory(Path.Combine(resourcesDirectory, "Record"));
                RecordDownload.Init(Path.Combine(resourcesDirectory, "Record"), resourcesDirectory);
            }
        }
    }
}
