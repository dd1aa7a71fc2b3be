/*
 * Holds the public settings as plain fields with their starting values. Both shortcut toolbars,
 * the apply-template confirmation and intelligentSwitch start on, the basic operation toolbar
 * starts off, and numbers start at zero.
 */
namespace EltaTix
{
    public class PublicSettingModel
    {
        public AutoBackupConfig autoBackupConfig; //自动备份配置
        /// <summary>
        /// Starts null, unlike the two string fields below, which start empty.
        /// </summary>
        public string downloadDirectory;  //下载目录配置
        public LanguageType language;  //界面语言配置
        public ResourceType resourceRegion;  //资源区域配置
        public int FrameRate;//设置帧率
        public int recorderResolutionLevel;
        public bool EnableShortcutToolBySelect = true;//选中快捷工具栏
        public bool EnableShortcutToolByRightMenu = true;//右键快捷工具栏
        public bool EnableBasicOperationShortcut = false;//基础操作快捷工具栏
        public string defaultDisplayTemplateId = string.Empty;// 默认展示模板Id
        public bool isDisplayTemplateApplyDefaultNotify = true;// 是否开启【应用展示模板时弹窗确认】
        public string temp3DModelDirectory = string.Empty;// 临时保存3D模型的文件夹

        public bool intelligentSwitch = true;//智能切页

        public PublicSettingModel()
        {
            autoBackupConfig = new AutoBackupConfig();
        }
    }
}
