using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LordeMex;

namespace ValsaRo
{
    /// <summary>
    /// 对话框的创建、显示与销毁；对话框从[UIResInfo]指定的AB包加载，挂在MainCanvas下
    /// </summary>
    public class BaseUIManager
    {
        private static BaseUIManager instance = null;

        public static BaseUIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BaseUIManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// One list for every manager, so the editor's dialogs and this shell's share it.
        /// </summary>
        private static readonly List<DlgBase> s_dlgs = new List<DlgBase>();

        protected BaseUIManager()
        {
        }

        /// <summary>
        /// A Single dialog already open is shown and returned; otherwise a new one is made from
        /// its bundle. A dialog class without [UIResInfo] gets an empty object; a bundle that
        /// fails to load gives null.
        /// </summary>
        public DlgBase Open(Type type)
        {
            Attribute resInfo = GetResInfo(type);
            if (resInfo == null || (bool)GetInfo(resInfo, "Single"))
            {
                DlgBase exist = GetExistDlg(type);
                if (exist != null)
                {
                    ShowDlg(exist, true);
                    exist.transform.SetAsLastSibling();
                    return exist;
                }
            }

            Transform parent = GetCanvas();
            GameObject obj;
            if (resInfo == null)
            {
                obj = new GameObject(type.Name, typeof(RectTransform));
                obj.transform.SetParent(parent, false);
            }
            else
            {
                GameObject prefab = LoadPrefab((string)GetInfo(resInfo, "ResPath"), (string)GetInfo(resInfo, "ResName"));
                if (prefab == null)
                {
                    LogHelper.LogError("Open dialog failed, no view for " + type.Name);
                    return null;
                }
                obj = UnityEngine.Object.Instantiate(prefab, parent, false);
                obj.name = type.Name;
            }

            DlgBase dlg = obj.GetComponent(type) as DlgBase;
            if (dlg == null)
            {
                dlg = obj.AddComponent(type) as DlgBase;
            }
            s_dlgs.Add(dlg);
            return dlg;
        }

        public T AddDlg<T>(GameObject dlgGameObject) where T : DlgBase
        {
            T dlg = dlgGameObject.GetComponent<T>();
            if (dlg == null)
            {
                dlg = dlgGameObject.AddComponent<T>();
            }
            if (!s_dlgs.Contains(dlg))
            {
                s_dlgs.Add(dlg);
            }
            return dlg;
        }

        public void Close<T>() where T : DlgBase
        {
            foreach (DlgBase dlg in GetExistDlgs(typeof(T)))
            {
                Close(dlg);
            }
        }

        /// <summary>
        /// Destroys the dialog once; the call DlgBase.OnDestroy makes again finds it gone.
        /// </summary>
        public void Close(DlgBase dlg)
        {
            if (s_dlgs.Remove(dlg) && dlg != null)
            {
                UnityEngine.Object.Destroy(dlg.gameObject);
            }
        }

        public void CloseAll()
        {
            foreach (DlgBase dlg in s_dlgs.ToArray())
            {
                Close(dlg);
            }
        }

        public DlgBase GetExistDlg(Type type)
        {
            return s_dlgs.Find(dlg => dlg != null && dlg.GetType() == type);
        }

        public List<DlgBase> GetExistDlgs(Type type)
        {
            return s_dlgs.FindAll(dlg => dlg != null && dlg.GetType() == type);
        }

        public List<DlgBase> GetExistDlgs()
        {
            return s_dlgs.FindAll(dlg => dlg != null);
        }

        public void ShowDlg(DlgBase dlg, bool isShow)
        {
            if (dlg != null)
            {
                dlg.gameObject.SetActive(isShow);
            }
        }

        public void ShowDlg<T>(bool isShow) where T : DlgBase
        {
            foreach (DlgBase dlg in GetExistDlgs(typeof(T)))
            {
                ShowDlg(dlg, isShow);
            }
        }

        public void ShowAll(bool isShow)
        {
            foreach (DlgBase dlg in GetExistDlgs())
            {
                ShowDlg(dlg, isShow);
            }
        }

        /// <summary>
        /// The editor and this shell each declare their own UIResInfo, so it is found by name.
        /// </summary>
        private static Attribute GetResInfo(Type type)
        {
            foreach (Attribute attribute in Attribute.GetCustomAttributes(type, true))
            {
                if (attribute.GetType().Name == "UIResInfo")
                {
                    return attribute;
                }
            }
            return null;
        }

        private static object GetInfo(Attribute resInfo, string name)
        {
            return resInfo.GetType().GetProperty(name).GetValue(resInfo, null);
        }

        /// <summary>
        /// ResName names the prefab in the bundle; without it the bundle's first prefab is used.
        /// </summary>
        private static GameObject LoadPrefab(string resPath, string resName)
        {
            string path = Path.Combine(Application.streamingAssetsPath, resPath);
            if (!string.IsNullOrEmpty(resName))
            {
                return LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(path, resName);
            }
            AssetBundle bundle = LoadAssetsByAssetBundle.Instance.LoadAB(path);
            if (bundle == null)
            {
                return null;
            }
            GameObject[] prefabs = bundle.LoadAllAssets<GameObject>();
            LoadAssetsByAssetBundle.Instance.UnLoadAssets(path, false);
            return prefabs.Length > 0 ? prefabs[0] : null;
        }

        private static Transform GetCanvas()
        {
            GameObject canvas = GameObject.FindGameObjectWithTag("MainCanvas");
            return canvas != null ? canvas.transform : null;
        }
    }
}
