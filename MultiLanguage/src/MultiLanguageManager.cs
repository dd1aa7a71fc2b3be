using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace MultiLanguage
{
    /// <summary>
    /// 多语言管理：one table a language, "&lt;language&gt;.json" ({ "ID": "text" }) in the language
    /// directory. An ID the current table lacks reads as the ID itself.
    /// </summary>
    public class MultiLanguageManager
    {
        private static MultiLanguageManager _instance = null;
        private static object locker = new object();

        public static MultiLanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new MultiLanguageManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public event EventHandler OnLanguageChanged;

        private string _directory;
        private string _currentLanguageType = "SimplifiedChinese";
        private Dictionary<string, string> _table = new Dictionary<string, string>();

        public string CurrentLanguageType
        {
            get { return _currentLanguageType; }
        }

        private MultiLanguageManager()
        {
        }

        public void Initialize(string directory)
        {
            _directory = directory;
            LoadTable();
        }

        public void SetLanguage(string languageType)
        {
            if (languageType == _currentLanguageType)
            {
                return;
            }
            _currentLanguageType = languageType;
            LoadTable();
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged(this, EventArgs.Empty);
            }
        }

        public string GetStringByID(string id)
        {
            string value;
            return TryGetStringByID(id, out value) ? value : id;
        }

        public bool TryGetStringByID(string id, out string value)
        {
            value = null;
            return id != null && _table.TryGetValue(id, out value);
        }

        private void LoadTable()
        {
            var table = new Dictionary<string, string>();
            try
            {
                string file = Path.Combine(_directory ?? string.Empty, _currentLanguageType + ".json");
                if (!string.IsNullOrEmpty(_directory) && File.Exists(file))
                {
                    table = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? table;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            _table = table;
        }
    }
}
