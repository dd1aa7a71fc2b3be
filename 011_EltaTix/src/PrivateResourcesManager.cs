using System.IO;
using PriviZo.Network.ContentManager;

namespace EltaTix
{
    /// <summary>
    /// 个人资源（下载到本地的资源）：at start the download records under the download directory
    /// are read back, so finished downloads are known and unfinished ones can go on.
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
            string resourcesDirectory = PublicSettingManager.Instance.PublicSettingModel.downloadDirectory;
            RecordDownload.Init(Path.Combine(resourcesDirectory, "Record"), resourcesDirectory);
        }
    }
}
