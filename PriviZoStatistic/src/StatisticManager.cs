using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace PriviZo.Statistic
{
    /// <summary>
    /// 统计管理：事件记录在统计库目录下的本地事件文件中，每行一个事件。
    /// </summary>
    public class StatisticManager
    {
        private static StatisticManager _instance = null;
        private static object locker = new object();

        public static StatisticManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new StatisticManager();
                        }
                    }
                }
                return _instance;
            }
        }

        private string _eventFile;
        private string _productKey;
        private string _appVersion;
        private string _installName;

        private StatisticManager()
        {
        }

        /// <summary>
        /// 初始化：events go to StatisticEvents.log in the statistics library directory.
        /// </summary>
        public void Initialize(string libraryPath, string productKey, string appVersion, string installName)
        {
            lock (locker)
            {
                Directory.CreateDirectory(libraryPath);
                _eventFile = Path.Combine(libraryPath, "StatisticEvents.log");
                _productKey = productKey;
                _appVersion = appVersion;
                _installName = installName;
            }
        }

        public void StatisticEvent(string eventName)
        {
            StatisticEventMap(eventName, null);
        }

        /// <summary>
        /// An event with one value, recorded under "label".
        /// </summary>
        public void StatisticEvent(string eventName, string label)
        {
            StatisticEventMap(eventName, new Dictionary<string, string> { { "label", label } });
        }

        /// <summary>
        /// Events before Initialize or after DoRelease are dropped.
        /// </summary>
        public void StatisticEventMap(string eventName, Dictionary<string, string> map)
        {
            lock (locker)
            {
                if (string.IsNullOrEmpty(_eventFile) || string.IsNullOrEmpty(eventName))
                {
                    return;
                }
                var record = new Dictionary<string, object>
                {
                    { "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "product", _productKey },
                    { "version", _appVersion },
                    { "install", _installName },
                    { "event", eventName },
                    { "map", map ?? new Dictionary<string, string>() }
                };
                try
                {
                    File.AppendAllText(_eventFile, JsonConvert.SerializeObject(record) + "\n", Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
            }
        }

        public void DoRelease()
        {
            lock (locker)
            {
                _eventFile = null;
            }
        }
    }
}
