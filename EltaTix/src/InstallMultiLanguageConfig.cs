/*
 * Reads and updates the installer's Config.ini, a GB2312 key=value file in PublicSettingManager's
 * Setting folder, to learn the chosen language and whether this is the first run after install.
 * GetInstallLanguage is the entry point. It fills a key/value cache through ReadInstallLanguage,
 * keeps languageItem as InstallLanguage and the isFirstInstall flag, then calls SetConfig to write
 * InstallLangItem back and reset isFirstInstall to false. GteLanTypeByStr and GetConfigStrByType
 * convert between the file's locale codes and LanguageType. The file path comes from
 * PublicSettingManager.TempDirectory, so that must be set first; otherwise the exception is only
 * logged.
 */
using System; 
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EltaTix
{
    //安装程序多语言配置
    class InstallMultiLanguageConfig
    {
        #region 单实例
        private static InstallMultiLanguageConfig _instance = null;
        private static object locker = new object();

        /// <summary>
        /// Lazily creates the single shared instance; the second null check inside the lock stops
        /// two threads that both saw null from each creating one.
        /// </summary>
        public static InstallMultiLanguageConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (InstallMultiLanguageConfig.locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new InstallMultiLanguageConfig();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        private InstallMultiLanguageConfig()
        {
        }


        /// <summary>
        /// Pairs parsed from Config.ini, rebuilt on every ReadInstallLanguage call.
        /// </summary>
        private Dictionary<string, string> _LanguageConfigDic = new Dictionary<string, string>();
        /// <summary>
        /// Stays None until the file has entries, and becomes None when languageItem is missing or
        /// holds an unknown code.
        /// </summary>
        private LanguageType _installLanguage = LanguageType.None;
        public bool IsFirstInstall { get { return _isFirstInstall; } }
        public LanguageType InstallLanguage { get { return _installLanguage; } }
        private bool _isFirstInstall;

        /// <summary>
        /// Section lines starting with '[' and lines without '=' are skipped. The key is the text
        /// before the first '=' and the value is everything after it, so "a=b=c" gives key "a" and
        /// value "b=c". A repeated key keeps its last value, and an exception is logged, keeping
        /// whatever was parsed so far.
        /// </summary>
        private void ReadInstallLanguage()
        {
            try
            {
                _LanguageConfigDic.Clear();
                string filePath = PublicSettingManager.Instance.SettingPath + "/Config.ini";
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    string[] allLinesArr = File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding("GB2312"));
                    for (int i = 0; i < allLinesArr.Length; ++i)
                    {
                        string content = allLinesArr[i];
                        if (string.IsNullOrEmpty(content)) continue;

                        int sign = content.IndexOf('=');
                        if (content[0] == '[' || sign < 0) continue;

                        _LanguageConfigDic[content.Substring(0, sign)] = content.Substring(sign + 1);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
           
        }

        /// <summary>
        /// With a missing or empty file nothing changes and both properties keep their previous
        /// values.
        /// </summary>
        public void GetInstallLanguage()
        {
            ReadInstallLanguage();
            if (_LanguageConfigDic != null && _LanguageConfigDic.Count > 0)
            {
                string installLanStr = "";
                // A missing key sets the out value to null, which matches no case in
                // GteLanTypeByStr and so gives None.
                _LanguageConfigDic.TryGetValue("languageItem", out installLanStr);//用户登录软件的语言
                string currentLanStr = "";
                _LanguageConfigDic.TryGetValue("InstallLangItem", out currentLanStr);//当前软件语言
                string isFirstInstallStr = "";
                _LanguageConfigDic.TryGetValue("isFirstInstall", out isFirstInstallStr);
                string FileAssoc = "";
                _LanguageConfigDic.TryGetValue("FileAssoc", out FileAssoc);//是否关联ppt文件

                // Only the exact text "true" counts; "True" or a missing key gives false.
                if (isFirstInstallStr == "true")
                {
                    _isFirstInstall = true;
                }
                else
                {
                    _isFirstInstall = false;
                }
                _installLanguage = GteLanTypeByStr(installLanStr);
                // This clears the first-install flag in the file. An unknown InstallLangItem code
                // such as "fr_FR" maps to None and is written back as "InstallLangItem=".
                SetConfig(GteLanTypeByStr(currentLanStr), false);
            }
        }

        /// <summary>
        /// 根据字符串获取对应的语言类型
        /// </summary>
        private LanguageType GteLanTypeByStr(string type) {
            // Any other string, null included, returns None.
            LanguageType temlanType = LanguageType.None;
            switch (type) {
                case "zh_CN": {
                        temlanType = LanguageType.SimplifiedChinese;
                        break;
                    }
                case "en_US": {
                        temlanType = LanguageType.English;
                        break;
                    }
                case "zh_HK": {
                        temlanType = LanguageType.TraditionalChinese;
                        break;
                    }
            }
            return temlanType;
        }


        /// <summary>
        /// 获取字符串
        /// </summary>
        /// <param name="type"></param>
        private string GetConfigStrByType(LanguageType type) {
            // None or any unlisted value returns an empty string.
            string temStr = string.Empty;
            switch (type) {
                case LanguageType.SimplifiedChinese: {
                        temStr = "zh_CN";
                        break;
                    }
                case LanguageType.English: {
                        temStr = "en_US";
                        break;
                    }
                case LanguageType.TraditionalChinese: {
                        temStr = "zh_HK";
                        break;
                    }
            }
            return temStr;
        }


        /// <summary>
        /// 设置当前安装语言配置
        /// </summary>
        /// <param name="unstallStr">当前安装语言</param>
        /// <param name="isFirstInstall">是否第一次安装 设置为true后 关联已经安装过的程序重启后 语言会变化</param>
        public void SetConfig(LanguageType unstallStr,bool isFirstInstall)
        {
            // Lines are rewritten in place from a fresh read, not from the cache. A line changes
            // only when splitting on '=' gives exactly two parts and the key matches, so absent
            // keys are never added and lines with a second '=' stay as they are.
            try
            {
                string filePath = PublicSettingManager.Instance.SettingPath + "/Config.ini";
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    string[] allLinesArr = File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding("GB2312"));

                    for (int i = 0; i < allLinesArr.Length; ++i)
                    {
                        string content = allLinesArr[i];
                        if (string.IsNullOrEmpty(content)) continue;
                        var token = content.Split('=');
                        if (token.Length == 2)
                        {
                            if (token[0] == "InstallLangItem")
                            {
                                allLinesArr[i] = string.Format("{0}={1}", token[0], GetConfigStrByType(unstallStr));
                            }
                            else if (token[0] == "isFirstInstall") {
                                allLinesArr[i] = string.Format("{0}={1}", token[0], isFirstInstall ? "true" : "false");
                            }

                        }

                      
                    }
                    // Nothing is written when the file does not exist.
                    File.WriteAllLines(filePath, allLinesArr, System.Text.Encoding.GetEncoding("GB2312"));
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
        }
    }
}
