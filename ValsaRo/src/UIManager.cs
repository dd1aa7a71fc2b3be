/*
 * Gates dialogs by a JSON switch table and otherwise passes UI calls on to BaseUIManager. Init
 * must run first to load StreamingAssets/Config/DlgActive.json into a dictionary keyed by dialog
 * type name. Until then, or when the file is missing, empty or fails to parse, every dialog and
 * every item counts as active. Open asks IsDlgActive before handing the type on, so a switched-off
 * dialog opens as null; the other methods forward unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using ValsaRo;
using EltaTix;
using UnityEngine;

namespace ValsaRo
{
    public class UIManager
    {
        #region 实例
        /// <summary>
        /// Created lazily under locker with a second null check, so only one instance is built even
        /// when threads race on first access.
        /// </summary>
        private static UIManager instance = null;
        private static readonly object locker = new();

        public static UIManager Instance
        {
            get
            {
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

        private UIManager() { }
        #endregion

        private const string JsonPath = "Config/DlgActive.json";
        /// <summary>
        /// Null until Init deserializes it; lookups use the short Type.Name, so types with the same
        /// name in different namespaces share one entry.
        /// </summary>
        private Dictionary<string,DlgActiveInfo> _dlgActiveDict;

        public void Init()
        {
            string filePath = System.IO.Path.Combine(Application.streamingAssetsPath, JsonPath);
            if (File.Exists(filePath))
            {
                string json = File.ReadAllText(filePath);
                if (!string.IsNullOrEmpty(json))
                {
                    try
                    {
                        _dlgActiveDict = JsonConvert.DeserializeObject<Dictionary<string, DlgActiveInfo>>(json);
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and the dictionary stays as it was, which leaves all
                        // dialogs active.
                        LogHelper.LogError(ex, "");
                    }
                }
            }
        }

        /// <summary>
        /// 窗口是否激活
        /// </summary>
        public bool IsDlgActive(DlgBase dlg)
        {
            return IsDlgActive(dlg?.GetType());
        }

        /// <summary>
        /// 窗口是否激活
        /// </summary>
        public bool IsDlgActive(Type type)
        {
            if (type == null)
            {
                return false;
            }
            DlgActiveInfo dlgActiveInfo = GetDlgActiveInfo(type.Name);
            // A type with no entry is active; for example, if only ShopDlg has an entry and its
            // Active is false, ShopDlg is off and every other type is on.
            return dlgActiveInfo == null || dlgActiveInfo.Active;
        }
        
        /// <summary>
        /// 窗口的某个子项是否激活
        /// </summary>
        public bool IsItemActive(DlgBase dlg, string itemName)
        {
            return IsItemActive(dlg?.GetType(), itemName);
        }

        /// <summary>
        /// 窗口的某个子项是否激活
        /// </summary>
        public bool IsItemActive(Type type, string itemName)
        {
            if (type == null || string.IsNullOrEmpty(itemName))
            {
                return false;
            }
            DlgActiveInfo dlgActiveInfo = GetDlgActiveInfo(type.Name);
            // An item is off only when its dialog's entry lists it as false; a missing entry, a
            // missing Items map or an unlisted item all give true, while a null type or an empty
            // item name gives false.
            return dlgActiveInfo?.Items == null || !dlgActiveInfo.Items.ContainsKey(itemName) || dlgActiveInfo.Items[itemName];
        }
        
        /// <summary>
        /// 获取窗口的激活信息
        /// </summary>
        private DlgActiveInfo GetDlgActiveInfo(string dlgName)
        {
            // Covers both a null table before Init and names that are not in it, returning null
            // instead of throwing.
            if (string.IsNullOrEmpty(dlgName) || _dlgActiveDict == null || !_dlgActiveDict.ContainsKey(dlgName))
            {
                return null;
            }
            return _dlgActiveDict[dlgName];
        }

        public T Open<T>() where T:DlgBase
        {
            // The as cast yields null when Open returns null for a switched-off dialog.
            return Open(typeof(T)) as T;
        }
        
        public DlgBase Open(Type type)
        {
            if (IsDlgActive(type))
            {
                // Only the dialog switch is checked here; item switches are left to IsItemActive.
                return BaseUIManager.Instance.Open(type);
            }
            return null;
        }

        public T AddDlg<T>(GameObject dlgGameObject) where T : DlgBase
        {
            // Adding a dialog skips the active check that Open applies.
            return BaseUIManager.Instance.AddDlg<T>(dlgGameObject);
        }

        public void Close<T>() where T:DlgBase
        {
            BaseUIManager.Instance.Close<T>();
        }
        
        public void Close(DlgBase dlg)
        {
            BaseUIManager.Instance.Close(dlg);
        }

        public T GetExistDlg<T>() where T : DlgBase
        {
            return GetExistDlg(typeof(T)) as T;
        }
        
        public DlgBase GetExistDlg(Type type)
        {
            return BaseUIManager.Instance.GetExistDlg(type);
        }

        public List<DlgBase> GetExistDlgs(Type type)
        {
            return BaseUIManager.Instance.GetExistDlgs(type);
        }

        public void ShowDlg(DlgBase dlg,bool isShow)
        {
            BaseUIManager.Instance.ShowDlg(dlg,isShow) ;
        }
        
        public void ShowDlg<T>(bool isShow) where T:DlgBase
        {
            BaseUIManager.Instance.ShowDlg<T>(isShow) ;
        }
    }
}
