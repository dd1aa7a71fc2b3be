/*
 * Loads a weather module from a config file on disk, or from a config fetched by guid through the
 * ndr asset manager. The resulting module, its WeatherSystemControl and the resource manager that
 * loaded it are kept in static fields. Init must run before either open method, because it builds
 * the two loader and resource manager pairs those methods use. Each open call stores its resource
 * manager in _prevManager, so Exit unloads from the matching source and GetResourceData reads from
 * it. SaveToFile writes the current control's data as JSON, so a load must have finished first.
 */
using drabeNia.Common;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using Tenkoku.Core;
using quadario.Weather.Tenkoku;

namespace drabeNia.Tenkoku
{
    public class WeatherSystemManager : WeatherManager
    {

        /// <summary>
        /// One shared instance. The static methods route Open and Exit through it, while all loaded
        /// state lives in the static fields below.
        /// </summary>
        public static readonly WeatherSystemManager Instance = new WeatherSystemManager();

        private static IAssetManager _localAssetManager;
        private static IAssetManager _ndrAssetManager;
        private static IBaseAPI _baseApi = null;
        private static WeatherSystemControl _weatherSystemControl = null;
        private static WeatherSystemResourceLoader _localResourceLoader;
        private static WeatherSystemResourceLoader _ndrResourceLoader;

        private static WeatherSystemResourceManager _localResourceManager;
        private static WeatherSystemResourceManager _ndrResourceManager;

        /// <summary>
        /// The resource manager of the latest open call. Exit does not clear it, so GetResourceData
        /// and a later Exit still reach it.
        /// </summary>
        private static WeatherSystemResourceManager _prevManager;

        private static TenkokuModule _tenkokuModule = null;


        /// <summary>
        /// Gives each asset manager its own loader and resource manager. Calling it again replaces
        /// both pairs without unloading anything the old managers hold.
        /// </summary>
        public static void Init(IAssetManager localAssetManager, IAssetManager ndrAssetManager)
        {
            _localAssetManager = localAssetManager;
            _ndrAssetManager = ndrAssetManager;
            _localResourceLoader = new WeatherSystemResourceLoader(_localAssetManager);
            _ndrResourceLoader = new WeatherSystemResourceLoader(_ndrAssetManager);
            _localResourceManager = new WeatherSystemResourceManager(_localResourceLoader);
            _ndrResourceManager = new WeatherSystemResourceManager(_ndrResourceLoader);
        }

        /// <summary>
        /// Reads the config file synchronously, parses it, and starts the load on the local
        /// resource manager, returning whatever LoadAsset returns. If the file is missing,
        /// File.ReadAllText throws before any load starts, but Instance.Open and the _prevManager
        /// change have already happened.
        /// </summary>
        public static int OpenWeatherSystem(string configPath, Action<TenkokuModule> loadFinish, Action<float> progressCallback = null)
        {
            Instance.Open();
            _prevManager = _localResourceManager;
            return _localResourceManager.LoadAsset(WeatherSystemResourceData.LoadByJson(System.IO.File.ReadAllText(configPath)), (module) =>
            {
                // A failed resource load gives no module; the caller gets null.
                if (module == null)
                {
                    loadFinish?.Invoke(null);
                    return;
                }
                _tenkokuModule = module;
                // For a local load, the config path itself becomes the module's resource id.
                _tenkokuModule.tenkokuResId = configPath;
                // Each loaded module gets a new control, which SaveToFile later reads its data
                // through.
                _weatherSystemControl = new WeatherSystemControl(module);
                loadFinish?.Invoke(module);
            });
        }


        /// <summary>
        /// 打开远程天气系统（程序打开）
        /// </summary>
        /// <param name="guid">远程天气资源id</param>
        /// <param name="loadFinish">加载完成函数</param>
        /// <param name="progressCallback">进度回调函数</param>
        public static int OpenWeatherSystemNdr(string guid, Action<TenkokuModule> loadFinish, Action<float> progressCallback = null)
        {
            Instance.Open();
            _prevManager = _ndrResourceManager;
            // The config arrives in this callback, so the method returns before loading finishes.
            // _tenkokuModule and _weatherSystemControl change only once the inner callback
            // receives a module.
            _ndrAssetManager.Load(ResType.LOAD_CONF_JSON, guid, (configObj) =>
            {
                if (configObj == null)
                {
                    Debug.LogError($"配置文件{guid}下载失败");
                    loadFinish?.Invoke(null);
                    return;
                }
                Debug.Log($"## Uni Output ## cls: func:OpenWeatherSystemNdr info: config {configObj}");
                // The download is cast with as, so a result that is not a string reaches
                // LoadByJson as null.
                _ndrResourceManager.LoadAsset(WeatherSystemResourceData.LoadByJson(configObj as string), (module) =>
                {
                    if (module == null)
                    {
                        loadFinish?.Invoke(null);
                        return;
                    }
                    _tenkokuModule = module; 
                    // Here the guid, not a file path, becomes the resource id.
                    _tenkokuModule.tenkokuResId = guid;
                    _weatherSystemControl = new WeatherSystemControl(module);
                    loadFinish?.Invoke(module);
                });
            }, null);
            return 37;
        }

        /// <summary>
        /// 退出天气系统（程序关闭的时候会调用一次）
        /// </summary>
        protected override void Exit()
        {
            // base.Exit runs first. Then the control is dropped, so SaveToFile hits a null
            // reference until the next load, and the last open's resource manager unloads its
            // assets. _tenkokuModule keeps its last value.
            base.Exit();
            _weatherSystemControl = null;
            _prevManager?.UnloadAsset();
        }

        /// <summary>
        /// 退出天气系统（程序关闭的时候会调用一次）
        /// </summary>
        public static void ExitWeatherSystem()
        {
            Instance.Exit();
        }

        /// <summary>
        /// Needs a loaded module, since _weatherSystemControl is used without a null check.
        /// data.name becomes the text between the last '/' and the last '.'. For C:\a\b.json,
        /// backslashes become '/', giving C:/a/b.json with '/' at index 4 and '.' at index 6, so
        /// Substring(5, 1) yields b.
        /// </summary>
        public static void SaveToFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                Debug.LogError("路径不能为空！");
                return;
            }

            var data = _weatherSystemControl.GetData();
            filePath = filePath.Replace("\\", "/");
            data.name = filePath.Substring(filePath.LastIndexOf('/') + 1, filePath.LastIndexOf('.') - 1 - filePath.LastIndexOf('/'));

            // Keeps everything up to and including the last '/', so C:/a/b.json gives C:/a/, and
            // that folder is created if it is missing.
            var directoryName = filePath.Substring(0, filePath.LastIndexOf('/') + 1);
            if (!Directory.Exists(directoryName)) Directory.CreateDirectory(directoryName);

            string json = JsonUtility.ToJson(data);
            // File.WriteAllText replaces any existing file at this path.
            File.WriteAllText(filePath, json, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Returns null until one of the open methods has run, because _prevManager starts as null.
        /// </summary>
        public static WeatherSystemResourceData GetResourceData()
        {
            return _prevManager?.GetResourceData();
        }
    }
}
