namespace EltaTix
{
    /// <summary>
    /// 音视频统计模块：on while MediaPlayControl is set up.
    /// </summary>
    public class StatisticsMediaModule
    {
        private static StatisticsMediaModule _instance = null;

        public static StatisticsMediaModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new StatisticsMediaModule();
                }
                return _instance;
            }
        }

        public bool IsInited { get; private set; }

        public void Init()
        {
            IsInited = true;
        }

        public void Release()
        {
            IsInited = false;
        }
    }
}
