namespace EltaTix
{
    /// <summary>
    /// 自动备份配置（间隔单位：秒）
    /// </summary>
    public class AutoBackupConfig
    {
        public bool isSysEnable;
        public int autoBackupTimeInterval;

        public static AutoBackupConfig GetDefaultConfig()
        {
            return new AutoBackupConfig { isSysEnable = true, autoBackupTimeInterval = 10 * 60 };
        }
    }
}
