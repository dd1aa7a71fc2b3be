/*
 * Decides whether dialogs and their items are enabled, using a table read from a JSON file under
 * the streaming assets folder, and passes every other dialog operation (add, close, lookup, show
 * or hide) to BaseUIManager's singleton. Init has to run before the checks for the table to have
 * any effect. Until then, or if the file is missing, empty or fails to parse, the dictionary stays
 * null and every dialog and item counts as enabled. Entries are looked up by the type's short
 * Name, without its namespace. Of the dialog operations, only Open consults the table.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 对话框UI显示管理器
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// Relative path; Init joins it to Application.streamingAssetsPath.
        /// </summary>
        private const string JsonPath = "Config/DlgActive.json";

        private static UIManager instance = null;
        private static object locker = new object();

        /// <summary>
        /// 单例
        /// </summary>
        public static UIManager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from each creating an instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new UIManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Maps a dialog type's short name to its enable settings. It stays null until Init parses
        /// a non-empty file, and GetDlgActiveInfo treats null as having no configuration.
        /// </summary>
        private Dictionary<string, DlgActiveInfo> _dlgActiveDict;

        private UIManager()
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            var jsonFullPath = System.IO.Path.Combine(Application.streamingAssetsPath, JsonPath);
            // A missing or empty file leaves the dictionary untouched and raises nothing.
            if (System.IO.File.Exists(jsonFullPath))
            {
                var str = System.IO.File.ReadAllText(jsonFullPath);
                if (!String.IsNullOrEmpty(str))
                {
                    try
                    {
                        // A parse failure is logged and keeps the previous dictionary. A later
                        // successful Init replaces it.
                        _dlgActiveDict = JsonConvert.DeserializeObject<Dictionary<string, DlgActiveInfo>>(str);
                    }
                    catch (System.Exception ex)
                    {
                        LogHelper.LogError(ex);
                    }
                }
            }
        }


        /// <summary>
        /// 对话框是否启用，根据配置文件
        /// </summary>
        public bool IsDlgActive(DlgBase dlg)
        {
            // A null dialog becomes a null type, which the overload below reports as inactive.
            return IsDlgActive(dlg?.GetType());
        }

        /// <summary>
        /// 对话框是否启用，根据配置文件
        /// </summary>
        public bool IsDlgActive(Type type)
        {
            // A null type counts as inactive, while a type with no entry counts as active (see the
            // final return). So a dialog absent from the JSON opens normally, and only an entry
            // whose Active is false blocks it.
            if (type == null) return false;

            DlgActiveInfo dlgActiveInfo = GetDlgActiveInfo(type.Name);
            if (dlgActiveInfo != null)
            {
                return dlgActiveInfo.Active;
            }
            return true;
        }

        /// <summary>
        /// 对话框中的元素是否启用
        /// </summary>
        public bool IsItemActive(DlgBase dlg, string itemName)
        {
            return IsItemActive(dlg?.GetType(), itemName);
        }

        /// <summary>
        /// 对话框中的元素是否启用
        /// </summary>
        public bool IsItemActive(Type type, string itemName)
        {
            // A null type or empty item name gives false. Otherwise an item is enabled unless it
            // is listed.
            if (type == null || string.IsNullOrEmpty(itemName)) return false;

            DlgActiveInfo dlgActiveInfo = GetDlgActiveInfo(type.Name);
            // A missing dialog entry or a null Items map leaves the item enabled.
            if (dlgActiveInfo?.Items != null)
            {
                if (dlgActiveInfo.Items.ContainsKey(itemName))
                {
                    // With Items holding "BuyButton": false, IsItemActive(type, "BuyButton") gives
                    // false and any other name gives true.
                    return dlgActiveInfo.Items[itemName];
                }
            }
            return true;
        }


        private DlgActiveInfo GetDlgActiveInfo(string dlgName)
        {
            // Every case without configuration returns null, which both callers read as enabled.
            if (string.IsNullOrEmpty(dlgName) || _dlgActiveDict == null || !_dlgActiveDict.ContainsKey(dlgName))
                return null;
            return _dlgActiveDict[dlgName];
        }


        /// <summary>
        /// 打开一个对话框（如果没被打开过就new一个并显示，被打开过就直接显示）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public T Open<T>() where T : DlgBase
        {
            // The cast yields null when Open returns null for a disabled dialog, or when the
            // result is not a T.
            return Open(typeof(T)) as T;
        }


        /// <summary>
        /// 打开一个对话框（如果没被打开过就new一个并显示，被打开过就直接显示）
        /// </summary>
        public DlgBase Open(System.Type type)
        {
            // A disabled dialog returns null without reaching BaseUIManager, so callers must
            // handle null.
            if (IsDlgActive(type))
            {
                return BaseUIManager.Instance.Open(type);
            }
            return null;
        }

        /// <summary>
        /// 添加一个对话框（new一个并添加到字典中，不显示）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public T AddDlg<T>(GameObject dlgGameObject) where T : DlgBase
        {
            // Unlike Open, adding a dialog does not check the enable table.
            return BaseUIManager.Instance.AddDlg<T>(dlgGameObject);
        }

        /// <summary>
        /// 关闭一个对话框（摧毁）
        /// </summary>
        /// <typeparam name="T">View名字</typeparam>
        public void Close<T>() where T : DlgBase
        {
            BaseUIManager.Instance.Close<T>();
        }

        /// <summary>
        /// 关闭对话框
        /// </summary>
        public void Close(DlgBase dlg)
        {
            BaseUIManager.Instance.Close(dlg);
        }

        /// <summary>
        /// 关闭所有view
        /// </summary>
        public void CloseAll()
        {
            BaseUIManager.Instance.CloseAll();
        }

        /// <summary>
        /// 获取一个对话框
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public T GetExistDlg<T>() where T : DlgBase
        {
            // The cast gives null when no dialog of that type exists or the result is not a T.
            return GetExistDlg(typeof(T)) as T;
        }

        /// <summary>
        /// 获取一个对话框
        /// </summary>
        public DlgBase GetExistDlg(Type type)
        {
            return BaseUIManager.Instance.GetExistDlg(type);
        }

        /// <summary>
        /// 获取所有对话框
        /// </summary>
        public List<DlgBase> GetExistDlgs(Type type)
        {
            return BaseUIManager.Instance.GetExistDlgs(type);
        }

        /// <summary>
        /// 获取所有对话框
        /// </summary>
        public List<DlgBase> GetExistDlgs()
        {
            return BaseUIManager.Instance.GetExistDlgs();
        }

        /// <summary>
        /// 隐藏或显示一个对话框
        /// </summary>
        public void ShowDlg(DlgBase dlg, bool isShow = true)
        {
            BaseUIManager.Instance.ShowDlg(dlg, isShow);
        }

        /// <summary>
        /// 隐藏或显示一个对话框
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void ShowDlg<T>(bool isShow) where T : DlgBase
        {
            BaseUIManager.Instance.ShowDlg<T>(isShow);
        }

        /// <summary>
        /// 隐藏或显示所有对话框
        /// </summary>
        public void ShowAll(bool isShow)
        {
            BaseUIManager.Instance.ShowAll(isShow);
        }

    }
}
