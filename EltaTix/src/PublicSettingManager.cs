/*
 * Holds the application's shared settings model and saves it to PublicSetting.json in the Config
 * folder. It also derives the Config, Setting, AutoBackup, AutoBackupTemp and Log folders as
 * siblings of TempDirectory, so TempDirectory must be assigned before any path property or
 * LoadConfig is used. LoadConfig deserializes the JSON, falls back to a saved default model when
 * that yields nothing, and forces the language to SimplifiedChinese. It then repairs the download
 * directory through FixDownloadDir and raises OnLoadCompletedEvent. SaveConfig writes the model
 * and raises OnApplyProcessEvent with the same model.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    public class PublicSettingManager
    {
        #region 单实例
        private static PublicSettingManager _instance = null;
        private static readonly object _locker = new object();
        /// <summary>
        /// Lazily creates the single instance, with the second null check inside the lock so
        /// concurrent first calls create only one.
        /// </summary>
        public static PublicSettingManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new PublicSettingManager();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Starts with an empty model so PublicSettingModel is not null before LoadConfig runs.
        /// </summary>
        private PublicSettingManager() {
            _publicSettingModel = new PublicSettingModel();
        }

        private PublicSettingModel _publicSettingModel;

        /// <summary>
        /// Only stored here and set by callers; while it is null, Path.Combine throws
        /// ArgumentNullException in every path property below.
        /// </summary>
        public string TempDirectory
        {
            get;
            set;
        }

        public PublicSettingModel PublicSettingModel
        {
            get
            {
                return _publicSettingModel;
            }
        }

        public string PublicSettingConfigPath
        {
            get { return Path.Combine(ConfigPath, "PublicSetting.json"); }
        }


        /// <summary>
        /// Raised by SaveConfig after the file is written.
        /// </summary>
        public event EventHandler<PublicSettingArgs> OnApplyProcessEvent;

        /// <summary>
        /// Raised at the end of LoadConfig, after defaults and the download directory repair have
        /// been applied.
        /// </summary>
        public event EventHandler<PublicSettingArgs> OnLoadCompletedEvent;


        /// <summary>
        /// On Windows the JSON is read straight from disk, and only if the file exists; elsewhere
        /// it comes through WWWUtility.LoadTextSync. The variable named filename holds the file
        /// contents, not a name.
        /// </summary>
        public void LoadConfig()
        {
            if (_publicSettingModel == null)
            {
                _publicSettingModel = new PublicSettingModel();
            }
            
            bool haveModel = false;
            string filename = "";
            if (SylaTec.PlatformUtility.IsWindows)
            {
                if (File.Exists(PublicSettingConfigPath))
                {
                    filename = File.ReadAllText(PublicSettingConfigPath).Trim();
                }
            }
            else
            {
                filename = SylaTec.WWWUtility.LoadTextSync(PublicSettingConfigPath);
            }
            if (!string.IsNullOrEmpty(filename))
            {
                try
                {
                    // JSON that is the literal null makes the model null and leaves haveModel
                    // false. If parsing throws, the previous model stays but is still replaced by
                    // defaults below.
                    _publicSettingModel = JsonConvert.DeserializeObject<PublicSettingModel>(filename);
                    if (_publicSettingModel != null) {
                        haveModel = true;
                    }
                }
                catch (System.Exception ex)
                {
                    LogHelper.LogError(ex, "");
                }
            }
            if (_publicSettingModel != null)
            {
                // Any stored language is overridden here, and the default model also uses
                // SimplifiedChinese, so after loading the language is SimplifiedChinese on both
                // branches.
                _publicSettingModel.language = LanguageType.SimplifiedChinese;
            }
            if (!haveModel) {
                //本地配置不存在应当使用默认配置
                SetDefaultSetting();
            }
            // Runs after the default fallback so a default download directory is also checked and
            // created.
            FixDownloadDir();


            if (OnLoadCompletedEvent != null)
            {
                PublicSettingArgs args = new PublicSettingArgs();
                args.Model = PublicSettingModel;
                OnLoadCompletedEvent(this, args);
            }
        }

        /// <summary>
        /// Persists the defaults at once, so the next LoadConfig finds a readable file.
        /// </summary>
        private void SetDefaultSetting() {
            _publicSettingModel = GetDefaultModel();
            SaveConfigToFile();
        }


        public void SaveConfig()
        {
            SaveConfigToFile();
            if (OnApplyProcessEvent != null)
            {
                PublicSettingArgs args = new PublicSettingArgs();
                args.Model = PublicSettingModel;
                OnApplyProcessEvent(this, args);
            }
        }

        public void SaveConfigToFile()
        {
            if (PublicSettingModel != null)
            {
                // Re-parsing into a JObject and calling ToString turns the serializer's compact
                // output into indented JSON. The write overwrites any existing file.
                var jsonStr = JsonConvert.SerializeObject(PublicSettingModel);
                JObject themeJobj = JObject.Parse(jsonStr);
                jsonStr = themeJobj.ToString();
                File.WriteAllText(PublicSettingConfigPath, jsonStr);
            }
        }

        private PublicSettingModel GetDefaultModel()
        {
            PublicSettingModel model = new PublicSettingModel();
            model.EnableShortcutToolBySelect = true;
            model.EnableShortcutToolByRightMenu = true;
            model.autoBackupConfig = AutoBackupConfig.GetDefaultConfig();
            // Android uses the app's temporary cache folder; other platforms put LanveTia under
            // the folder returned by ApplicationEnviromentHelper.GetMaxHardDiskFreeSpace.
            if (SylaTec.PlatformUtility.IsAndroid)
            {
                model.downloadDirectory = Path.Combine(Application.temporaryCachePath, "LanveTia\\");
            }
            else
            {
                model.downloadDirectory = Path.Combine(ApplicationEnviromentHelper.GetMaxHardDiskFreeSpace(), "LanveTia\\");
            }

            #region 默认语言
            model.language = LanguageType.SimplifiedChinese;
            #endregion

            #region 默认资源区域
            model.resourceRegion = ResourceType.China;
            #endregion

            #region 默认录制配置
            model.FrameRate = 30;
            model.recorderResolutionLevel = 0;
            model.intelligentSwitch = true;
            #endregion
            return model;
        }

        /// <summary>
        /// Keeps the configured download folder unless it is missing and its drive root is not
        /// among the logical drives, or unless checking it throws, as an empty path does in the
        /// DirectoryInfo constructor. In those cases a new folder is chosen the same way as in
        /// GetDefaultModel and saved. Example: "E:\LanveTia\" on a machine with only C:\ and D:\
        /// has root "E:\", which is not in the list, so it is replaced.
        /// </summary>
        public void FixDownloadDir()
        {
            bool needReChoose = false;
            try
            {
                if (_publicSettingModel != null)
                {
                    if (!Directory.Exists(_publicSettingModel.downloadDirectory))
                    {
                        DirectoryInfo directoryInfo = new DirectoryInfo(_publicSettingModel.downloadDirectory);
                        if (directoryInfo != null && directoryInfo.Root != null)
                        {
                            string dl = directoryInfo.Root.Name;
                            string[] logicalStrArr = Directory.GetLogicalDrives();
                            if (logicalStrArr != null && !logicalStrArr.Contains(dl))
                            {
                                needReChoose = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                needReChoose = true;
                LogHelper.LogError(e, "");
            }
            if (needReChoose)
            {
                if (SylaTec.PlatformUtility.IsAndroid)
                {
                    _publicSettingModel.downloadDirectory = Path.Combine(Application.temporaryCachePath, "LanveTia\\");
                }
                else
                {
                    _publicSettingModel.downloadDirectory = Path.Combine(ApplicationEnviromentHelper.GetMaxHardDiskFreeSpace(), "LanveTia\\");
                }
                
                SaveConfigToFile();
            }
            // Also covers a kept path whose drive exists but whose folder is gone, for example a
            // deleted folder on C:\.
            if (!Directory.Exists(_publicSettingModel.downloadDirectory))
            {
                lock (_publicSettingModel.downloadDirectory)
                {
                    if (!Directory.Exists(_publicSettingModel.downloadDirectory))
                    {
                        Directory.CreateDirectory(_publicSettingModel.downloadDirectory);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves "../Config" against TempDirectory, so a TempDirectory of "D:\App\Temp" gives
        /// "D:\App\Config". The folder is created on first access if missing.
        /// </summary>
        public string ConfigPath
        {
            get
            {
                var configPath = Path.GetFullPath(Path.Combine(this.TempDirectory, "../Config"));
                if (!Directory.Exists(configPath))
                {
                    lock (configPath)
                    {
                        if (!Directory.Exists(configPath))
                        {
                            Directory.CreateDirectory(configPath);
                        }
                    }
                }
                return configPath;
            }
        }

        /// <summary>
        /// Same pattern with "../Setting"; InstallMultiLanguageConfig looks for Config.ini in this
        /// folder.
        /// </summary>
        public string SettingPath
        {
            get
            {
                var configPath = Path.GetFullPath(Path.Combine(this.TempDirectory, "../Setting"));
                if (!Directory.Exists(configPath))
                {
                    lock (configPath)
                    {
                        if (!Directory.Exists(configPath))
                        {
                            Directory.CreateDirectory(configPath);
                        }
                    }
                }
                return configPath;
            }
        }

        /// <summary>
        /// Same pattern as ConfigPath, giving the AutoBackup sibling of TempDirectory and creating
        /// it when absent.
        /// </summary>
        public string AutoBackupPath
        {
            get
            {
                string autoBackupPath = Path.GetFullPath(Path.Combine(this.TempDirectory, "../AutoBackup"));
                if (!Directory.Exists(autoBackupPath))
                {
                    lock (autoBackupPath)
                    {
                        if (!Directory.Exists(autoBackupPath))
                        {
                            Directory.CreateDirectory(autoBackupPath);
                        }
                    }
                }
                return autoBackupPath;
            }
        }

        public string AutoBackupTempPath
        {
            get
            {
                var autoBackupTempPath = Path.GetFullPath(Path.Combine(this.TempDirectory, "../AutoBackupTemp"));
                if (!Directory.Exists(autoBackupTempPath))
                {
                    lock (autoBackupTempPath)
                    {
                        if (!Directory.Exists(autoBackupTempPath))
                        {
                            Directory.CreateDirectory(autoBackupTempPath);
                        }
                    }
                }
                return autoBackupTempPath;
            }
        }

        /// <summary>
        /// Same pattern, giving the Log sibling of TempDirectory.
        /// </summary>
        public string LogPath
        {
            get
            {
                var logPath = Path.GetFullPath(Path.Combine(this.TempDirectory, "../Log"));
                if (!Directory.Exists(logPath))
                {
                    lock (logPath)
                    {
                        if (!Directory.Exists(logPath))
                        {
                            Directory.CreateDirectory(logPath);
                        }
                    }
                }
                return logPath;
            }
        }
    }
}
