/*
 * Supplies static file-system paths and environment facts for the desktop build. Most folders sit
 * under RoamingPath, which is the user's ApplicationData folder joined with the product name.
 * Their getters create the folder on first read, mostly with an Exists check repeated inside a
 * lock on the path string itself. Setters only swap the stored path; the new folder is created on
 * the next read. The system drive and the OS version name are computed once and cached.
 */
using System;
using System.IO;
using UnityEngine;

namespace BirdsComponent {
    public class EnvironmentConfig {
        #region All File Path Config

        /// <summary> 白板默认Action配置路径 </summary>
        private static string defaultActionFilePath = Application.streamingAssetsPath + "/Config/" + "DefaultAction.ini";

        /// <summary> 本地漫游目录 </summary>
        private static string roamingPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);

        /// <summary> 产品配置文件的存储路径 </summary>
        private static string configPath = Path.Combine(RoamingPath, "Config");

        /// <summary> 临时存储文件的路径 </summary>
        private static string tempDirectoryPath = Path.Combine(RoamingPath, "Temp");

        /// <summary> 素材配置文件路径 </summary>
        private static string sceneDirectoryPath = Path.Combine(RoamingPath, "Scene");

        /// <summary> 录制资源下载的本地存储路径 </summary>
        private static string recordDownload = Path.Combine(RoamingPath, "RecordDownload");

        /// <summary> 本地EXE默认下载路径 </summary>
        private static string exeDownload = Path.Combine(RoamingPath, "EXE");

        /// <summary> 本地图片素材配置文件路径 </summary>
        private static string imageSceneDirectoryPath = Path.Combine(RoamingPath, "ImageScene");

        /// <summary> 素材截图路径 </summary>
        private static string sceneScreenshot = Path.Combine(RoamingPath, "SceneScreenshot");

        /// <summary>
        /// Parent of chaptersCachePath; ChapterCachePath creates it too when it is missing.
        /// </summary>
        private static string chaptersDirectoryPath = Path.Combine(RoamingPath, "Chapters");

        /// <summary>
        /// The embedded backslash makes this the Cache folder inside Chapters on Windows.
        /// </summary>
        private static string chaptersCachePath = Path.Combine(RoamingPath, "Chapters\\Cache");

        /// <summary> 下载配置文件存储路径 </summary>
        private static string settingPath = Path.Combine(RoamingPath, "Setting");

        /// <summary> 系统盘符目录 </summary>
        private static string systemDiskPath = string.Empty;

        /// <summary> 课堂微课中使用的js文件目录 </summary>
        private static string guiderDirectoryPath = Path.Combine(RoamingPath, "NewGuider");

        /// <summary>
        /// Only for Desktop
        /// </summary>
        public static string RoamingPath {
            // The path fields above call this property in their initializers. That works only
            // because static initializers run in textual order and roamingPath comes first; placed
            // after them it would still be null, and Path.Combine would throw.
            get { return roamingPath; }
        }

        /// <summary>
        /// 产品配置文件的存储路径Only For Desktop
        /// </summary>
        public static string ConfigPath {
            // Exists is checked, the lock is taken, then Exists is checked again, so threads
            // racing here create the folder once. CreateDirectory does nothing on an existing
            // folder, so the outer check mainly spares the lock.
            get {
                if (!Directory.Exists(configPath)) {
                    lock (configPath) {
                        if (!Directory.Exists(configPath)) {
                            Directory.CreateDirectory(configPath);
                        }
                    }
                }
                return configPath;
            }
            // Assigning a new path does not create it; the next get does, and it then locks on the
            // new string.
            set { configPath = value; }
        }


        /// <summary>
        /// 临时存储文件的路径 Only For Desktop
        /// </summary>
        public static string TempDirectoryPath {
            // Read-only, unlike its neighbours; it always points at Temp under RoamingPath.
            get {
                if (!Directory.Exists(tempDirectoryPath)) {
                    lock (tempDirectoryPath) {
                        if (!Directory.Exists(tempDirectoryPath)) {
                            Directory.CreateDirectory(tempDirectoryPath);
                        }
                    }
                }
                return tempDirectoryPath;
            }
        }

        /// <summary>
        /// //素材配置文件路径 Only for Desktop
        /// </summary>
        public static string SceneDirectoryPath {
            get {
                if (!Directory.Exists(sceneDirectoryPath)) {
                    lock (sceneDirectoryPath) {
                        if (!Directory.Exists(sceneDirectoryPath)) {
                            Directory.CreateDirectory(sceneDirectoryPath);
                        }
                    }
                }
                return sceneDirectoryPath;
            }
            set { sceneDirectoryPath = value; }
        }


        /// <summary>
        /// 录制资源下载的本地存储路径
        /// </summary>
        public static string RecordDownloadDirectoryPath {
            get {
                if (!Directory.Exists(recordDownload)) {
                    lock (recordDownload) {
                        if (!Directory.Exists(recordDownload)) {
                            Directory.CreateDirectory(recordDownload);
                        }
                    }
                }
                return recordDownload;
            }
            set { recordDownload = value; }
        }

        /// <summary>
        /// Only For Desktop
        /// </summary>
        public static string EXEDownloadDirectoryPath {
            get {
                if (!Directory.Exists(exeDownload)) {
                    lock (exeDownload) {
                        if (!Directory.Exists(exeDownload)) {
                            Directory.CreateDirectory(exeDownload);
                        }
                    }
                }
                return exeDownload;
            }
            set { exeDownload = value; }
        }


        /// <summary>
        /// 图片素材配置文件路径 Only for Desktop
        /// </summary>
        public static string ImageSceneDirectoryPath {
            get {
                if (!Directory.Exists(imageSceneDirectoryPath)) {
                    lock (imageSceneDirectoryPath) {
                        if (!Directory.Exists(imageSceneDirectoryPath)) {
                            Directory.CreateDirectory(imageSceneDirectoryPath);
                        }
                    }
                }
                return imageSceneDirectoryPath;
            }
            set { imageSceneDirectoryPath = value; }
        }


        /// <summary>
        /// 素材截图路径
        /// </summary>
        public static string SceneScreenshot {
            get {
                if (!Directory.Exists(sceneScreenshot)) {
                    lock (sceneScreenshot) {
                        if (!Directory.Exists(sceneScreenshot)) {
                            Directory.CreateDirectory(sceneScreenshot);
                        }
                    }
                }
                return sceneScreenshot;
            }
            set { sceneScreenshot = value; }
        }

        /// <summary>
        /// 课例
        /// </summary>
        public static string ChapterDirectoryPath {
            get {
                if (!Directory.Exists(chaptersDirectoryPath)) {
                    lock (chaptersDirectoryPath) {
                        if (!Directory.Exists(chaptersDirectoryPath)) {
                            Directory.CreateDirectory(chaptersDirectoryPath);
                        }
                    }
                }
                return chaptersDirectoryPath;
            }
            set { chaptersDirectoryPath = value; }
        }

        /// <summary>
        /// 课例缓存
        /// </summary>
        public static string ChapterCachePath {
            // CreateDirectory builds every missing level, so Chapters is created together with
            // Cache.
            get {
                if (!Directory.Exists(chaptersCachePath)) {
                    lock (chaptersCachePath) {
                        if (!Directory.Exists(chaptersCachePath)) {
                            Directory.CreateDirectory(chaptersCachePath);
                        }
                    }
                }
                return chaptersCachePath;
            }
            set { chaptersCachePath = value; }
        }


        /// <summary>
        /// 下载配置文件存储路径
        /// </summary>
        public static string SettingPath {
            // Creates the folder without the lock that most other getters take.
            get {
                if (!Directory.Exists(settingPath)) {
                    Directory.CreateDirectory(settingPath);
                }

                return settingPath;
            }
            set { settingPath = value; }
        }


        /// <summary> 取当前运行程序目录 </summary>
        public static string CurrentDirectory {
            // dataPath plus "/../" is left unnormalised. It names the parent of the data folder:
            // in the editor that is the project folder, and in a Windows player it is the folder
            // holding the executable.
            get { return Application.dataPath + "/../"; }
        }


        /// <summary> 白板默认Action配置路径 </summary>
        public static string DefaultActionFilePath {
            // Same relative file as StrDef.PATH_DEFAULT_ACTION, here rooted in StreamingAssets.
            get { return defaultActionFilePath; }
        }

        public static string SystemDiskPath {
            get {
                // On Windows this expands to a root such as "C:\"; an undefined variable is left
                // as written. Either result is non-empty, so the value is computed only once.
                if (string.IsNullOrEmpty(systemDiskPath)) {
                    systemDiskPath = Environment.ExpandEnvironmentVariables(@"%SystemDrive%\");
                }
                return systemDiskPath;
            }
        }

        /// <summary>
        /// 课堂微课中使用的js文件目录
        /// </summary>
        public static string GuiderDirectoryPath {
            // Like SettingPath, this creates the folder without a lock.
            get {
                if (!Directory.Exists(guiderDirectoryPath)) {
                    Directory.CreateDirectory(guiderDirectoryPath);
                }
                return guiderDirectoryPath;
            }
            set { guiderDirectoryPath = value; }
        }
        #endregion
        /// <summary>
        /// Empty until the first OSVersionString read fills it from GetOSVersion.
        /// </summary>
        private static string mOSVersionString = string.Empty;
        public static string OSVersionString {
            get {
                if (string.IsNullOrEmpty(mOSVersionString)) {
                    mOSVersionString = GetOSVersion();
                }
                return mOSVersionString;
            }
        }

        /// <summary>
        /// Maps the major.minor version to a short Windows name and falls back to the full
        /// VersionString for any pair not listed.
        /// </summary>
        private static string GetOSVersion() {
            var osVersion = Environment.OSVersion.VersionString;
            // The int is joined with a string, so version 6.1 becomes the key "6.1" and 10.0
            // becomes "10.0", matching "Windows7" and "Windows10".
            switch (Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor) {
                case "5.0":
                    osVersion = "Windows2000";
                    break;
                case "5.1":
                    osVersion = "WindowsXP";
                    break;
                case "5.2":
                    osVersion = "Windows2003";
                    break;
                case "6.0":
                    osVersion = "Windows2008";
                    break;
                case "6.1":
                    osVersion = "Windows7";
                    break;
                case "6.2":
                    osVersion = "Windows8";
                    break;
                case "6.3":
                    osVersion = "Windows8.1";
                    break;
                case "10.0":
                    osVersion = "Windows10";
                    break;
            }
            return osVersion;
        }
    }
}
