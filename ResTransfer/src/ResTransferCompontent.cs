using ResTransfer.FileCache;

namespace ResTransfer
{
    /// <summary>
    /// Entry of the upload side: opens its file cache (ResCache.db and cache/) under
    /// "&lt;root&gt;ResTransferCache/".
    /// </summary>
    public class ResTransferCompontent
    {
        private static ResTransferCompontent m_Instance;

        public static ResTransferCompontent Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ResTransferCompontent();
                }
                return m_Instance;
            }
        }

        public void Init(string root)
        {
            FileCacheMgr.Instance.Init(root + "ResTransferCache/");
        }

        // The content service host, as the resource classification read it from its config.
        public string GetCSHost()
        {
            return ResClassify.Scripts.ResInfoConfig.Instance.GetCsHost();
        }
    }
}
