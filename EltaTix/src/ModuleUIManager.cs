namespace EltaTix
{
    /// <summary>
    /// 功能模块界面开关：读Config/DlgActive.json中"ModuleUIManager"一项的Items，未列出的项默认启用
    /// </summary>
    public class ModuleUIManager
    {
        private static ModuleUIManager instance = null;

        public static ModuleUIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModuleUIManager();
                }
                return instance;
            }
        }

        private ModuleUIManager()
        {
        }

        public bool IsItemActive(string itemName)
        {
            return UIManager.Instance.IsItemActive(typeof(ModuleUIManager), itemName);
        }
    }
}
