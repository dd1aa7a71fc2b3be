namespace EltaTix
{
    // The editor's automation hook (data collection configuration). No automation drives the editor here;
    // starting it only logs.
    public class AutomatorManager
    {
        private static AutomatorManager _instance;

        public static AutomatorManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AutomatorManager();
                }
                return _instance;
            }
        }

        public void Initialize()
        {
            LogHelper.Log("AutomatorManager Initialize: no automation configured");
        }
    }
}
