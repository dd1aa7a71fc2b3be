using System;
using System.Collections.Generic;
using System.IO;

namespace EltaTix
{
    /// <summary>
    /// 统计事件名与计时数据；事件名即事件类型名。
    /// </summary>
    public class StatisticEventImpl
    {
        private static StatisticEventImpl _instance = null;
        private static object locker = new object();

        public static StatisticEventImpl Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new StatisticEventImpl();
                        }
                    }
                }
                return _instance;
            }
        }

        public Dictionary<StatisticEventType, string> statisticData = new Dictionary<StatisticEventType, string>();

        public float StartSoftWareTime;
        public float MinmizeSoftWareStartTime;
        public float MinmizeSoftWareDuration;
        public float StartMenuStartTime;
        public bool isCreateFile;
        public bool IsMoreImageInsert;

        private Dictionary<string, string> _installInfo = new Dictionary<string, string>();

        private StatisticEventImpl()
        {
            foreach (StatisticEventType type in Enum.GetValues(typeof(StatisticEventType)))
            {
                statisticData[type] = type.ToString();
            }
        }

        /// <summary>
        /// 读取安装信息：the installer's Config.ini (key=value lines) in the setting path.
        /// </summary>
        public void ReadInstallInfo()
        {
            _installInfo.Clear();
            try
            {
                string filePath = PublicSettingManager.Instance.SettingPath + "/Config.ini";
                if (File.Exists(filePath))
                {
                    foreach (string line in File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding("GB2312")))
                    {
                        int sign = line.IndexOf('=');
                        if (string.IsNullOrEmpty(line) || line[0] == '[' || sign < 0) continue;
                        _installInfo[line.Substring(0, sign)] = line.Substring(sign + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
        }

        public string GetInstallInfoValue(string key)
        {
            string value;
            return _installInfo.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
