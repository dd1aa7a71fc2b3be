/*
 * Keeps a single manager of open dialogs as a stack in _listVLBaseDlg, where the last entry is the
 * top. InitCanvas must run first: it finds the canvas tagged MainCanvas and closes the dialogs
 * already under it. OpenWnd either brings an open dialog of that exact type to the front, or loads
 * its prefab from the type's path attribute, parents it under the main or VR screen canvas, pauses
 * every open dialog and pushes the new one. Closing a dialog resumes the new top.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FrameworkCore;

namespace RenleNix.UISystem
{
    /// <summary>
    /// 做UI的压栈 和出栈的操作
    /// </summary>
    public sealed class FrameworkUIManager
    {
        private static readonly FrameworkUIManager _instance = new FrameworkUIManager();
        private GameObject _mainCanvas = null;
        /// <summary>
        /// Ordered by opening. OpenWnd appends, CloseWnd removes, and ResumeTopWnd treats the last
        /// non-null entry as the top.
        /// </summary>
        private List<FrameworkBaseDlg> _listVLBaseDlg = new List<FrameworkBaseDlg>();//已显示界面列表
        /// <summary>
        /// Name passed to GameObject.Find to locate the VR screen canvas, the first time OpenWnd is
        /// called with bVrScreenDlg true.
        /// </summary>
        public static string VrScreenUIName = "VrScreenUI";
        private GameObject m_canvasVrScreen = null;
        public static FrameworkUIManager GetInstance()
        {
            return _instance;
        }

        private FrameworkUIManager() { }

        /// <summary>
        /// Returns the live list itself, so changes made by callers affect the manager.
        /// </summary>
        public List<FrameworkBaseDlg> ListVLBaseDlg
        {
            get { return _listVLBaseDlg; }
        }
        /// <summary>
        /// Stays zero until OnEnterScene finds a CanvasScaler on the main canvas and copies its
        /// reference resolution.
        /// </summary>
        Vector2 defaultCanvasResolution = new Vector2();
        public Vector2 DefaultCanvasResolution
        {
            get
            {
                return defaultCanvasResolution;
            }
        }

        /// <summary>
        /// InitForPlayer and Init both just run InitCanvas.
        /// </summary>
        public void InitForPlayer()
        {
            InitCanvas();
        }
        public void Init()
        {
            InitCanvas();
        }

        /// <summary>
        /// 进入一个新的场景的时候，寻找其中的UI进行相应的初始化
        /// </summary>
        /// <returns></returns>
        private bool OnEnterScene()
        {
            // Returns false and leaves the resolution unchanged if no object is tagged MainCanvas.
            // Otherwise every dialog under the new canvas is closed.
            _mainCanvas = GameObject.FindWithTag("MainCanvas");
            if (_mainCanvas == null)
            {
                return false;
            }
            var canvasScaler = _mainCanvas.GetComponent<CanvasScaler>();
            if (canvasScaler != null)
            {
                defaultCanvasResolution = canvasScaler.referenceResolution;
            }
            CloseAllWnd();
            return true;
        }
        public Canvas GetMainCanvas()
        {
            // Unity's boolean test is false for destroyed objects, so a canvas lost on a scene
            // change is found again by tag here.
            if (!_mainCanvas)
            {
                _mainCanvas = GameObject.FindWithTag("MainCanvas");
                if (!_mainCanvas)
                {
                    return null;
                }
            }

            return _mainCanvas.GetComponent<Canvas>();
        }

        /// <summary>
        /// Matches the exact runtime type, not subclasses: if DerivedDlg is open, a lookup for its
        /// base type returns null. The first match in list order wins.
        /// </summary>
        private FrameworkBaseDlg GetPDType(Type t)
        {
            foreach (FrameworkBaseDlg dlg in _listVLBaseDlg)
            {
                if (dlg != null)
                {
                    if (dlg.GetType().Equals(t))
                    {
                        return dlg;
                    }
                }
            }

            return null;
        }
        public T GetPDType<T>() where T : FrameworkBaseDlg
        {
            Type t = typeof(T);
            foreach (FrameworkBaseDlg dlg in _listVLBaseDlg)
            {
                if (dlg != null)
                {
                    if (dlg.GetType().Equals(t))
                    {
                        return dlg as T;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Example: UI\Login\LoginDlg.prefab becomes UI/Login/LoginDlg and yields module "Login"
        /// and resource "LoginDlg". The name "LoginDlg.prefab" has one segment, so the method
        /// returns false. A dot at position 0 is not stripped as an extension.
        /// </summary>
        private bool PathFilter(string resPath, out string moduleName, out string resName)
        {
            moduleName = null;
            resName = null;

            if (string.IsNullOrEmpty(resPath))
            {
                return false;
            }

            resPath = resPath.Replace("\\", "/");

            //去掉后缀名
            string subsPath = resPath;
            int dotPos = resPath.LastIndexOf(".");
            if (dotPos > 0)
            {
                subsPath = resPath.Substring(0, dotPos);
            }

            //获取模块名和资源名
            string[] paths = subsPath.Split(new char[] { '/' });
            if (paths == null || paths.Length < 2)
            {
                return false;
            }

            moduleName = paths[paths.Length - 2];
            resName = paths[paths.Length - 1];

            return true;
        }


        /// <summary>
        /// 界面入栈操作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="bVrScreenDlg"></param>
        /// <returns></returns>
        public FrameworkBaseDlg OpenWnd<T>(bool bVrScreenDlg = false) where T : FrameworkBaseDlg
        {
            Type t = typeof(T);
            if (t == null)
                return null;

            string str = t.ToString();
            Debug.Log("ShowPage:" + str);

            // An open dialog of this type is shown, moved last among its siblings so it draws on
            // top, and resumed. The other dialogs are not paused in this branch, and the list
            // order does not change.
            FrameworkBaseDlg dlg = GetPDType<T>();
            if (dlg != null)
            {
                dlg.Show(true);
                dlg.transform.SetAsLastSibling();
                dlg.OnResume();
            }
            else
            {
                // With inherit true, a dialog type without its own path attribute can use one
                // declared on a base class, since these attributes keep the default inherited
                // usage.
                object[] att = t.GetCustomAttributes(true);
                if (att == null)
                    return null;

                // Priority is PrefabPathAttribute, then UIAssetBundlePathAttribute, then
                // UIResourceAttribute. The attribute's exact type is compared.
                var pathAttr = att.FirstOrDefault(theAttribute => theAttribute.GetType() == typeof(PrefabPathAttribute));
                if (pathAttr == null)
                {
                    pathAttr = att.FirstOrDefault(theAttribute => theAttribute.GetType() == typeof(UIAssetBundlePathAttribute));
                }
                if (pathAttr == null)
                {
                    pathAttr = att.FirstOrDefault(theAttribute => theAttribute.GetType() == typeof(UIResourceAttribute));
                }
                if (pathAttr != null)
                {
                    string path = string.Empty;
                    GameObject g = null;
                    GameObject prefab = null;
                    if (pathAttr is PrefabPathAttribute)
                    {
                        path = ((PrefabPathAttribute)pathAttr).PrefabPath;
                        if (string.IsNullOrEmpty(path) == false)
                        {
                            prefab = GarreLor.ResFactory.LoadThirdPluginsRes(path);
                        }
                    }
                    else if (pathAttr is UIAssetBundlePathAttribute)
                    {
                        path = ((UIAssetBundlePathAttribute)pathAttr).PrefabPath;
                        if (string.IsNullOrEmpty(path) == false)
                        {
                            prefab = GarreLor.ResFactory.LoadThirdPluginsRes(path);
                        }
                    }
                    else if (pathAttr is UIResourceAttribute)
                    {
                        string resourceName = ((UIResourceAttribute)pathAttr).ResourceName;
                        string moduleName = ((UIResourceAttribute)pathAttr).ModuleName;
                        string resourcePath = ((UIResourceAttribute)pathAttr).ResourcePath;
                        if (string.IsNullOrEmpty(resourcePath))
                        {
                            prefab = GarreLor.ResFactory.LoadThirdPluginsRes(moduleName, resourceName);
                        }
                        else
                        {
                            prefab = GarreLor.ResFactory.LoadThirdPluginsRes(resourcePath);
                        }
                    }
                    else
                    {
                        Debug.LogError(string.Format("FrameworkUIManager.OpenWnd error: PathAttribute is wrong!"));

                        return null;
                    }
                    // Continues only if the load returned a live object. Otherwise the method
                    // falls through and returns null.
                    if (g || prefab)
                    {
                        if (prefab == null)
                        {
                            prefab = UnityEngine.Object.Instantiate(g);
                        }

                        // SetParent needs _mainCanvas, so InitCanvas must have found a canvas
                        // beforehand. The VR screen canvas is looked up by name once and then
                        // cached.
                        if (!bVrScreenDlg)
                        {
                            prefab.transform.SetParent(_mainCanvas.transform);
                        }
                        else
                        {
                            if (!m_canvasVrScreen)
                            {
                                m_canvasVrScreen = GameObject.Find(VrScreenUIName);
                            }

                            prefab.transform.SetParent(m_canvasVrScreen.transform);
                        }

                        // SetParent keeps the world position by default, so the local transform is
                        // reset to sit at the parent's origin with no rotation and unit scale.
                        prefab.transform.localPosition = Vector3.zero;
                        prefab.transform.localRotation = Quaternion.identity;
                        prefab.transform.localScale = Vector3.one;

                        RectTransform rectTransform = prefab.GetComponent<RectTransform>();
                        if (rectTransform != null)
                        {
                            rectTransform.localPosition = Vector3.zero;
                            // Reapplies the rect's current width and height after
                            // reparenting.
                            float width = prefab.GetComponent<RectTransform>().rect.width;
                            float height = prefab.GetComponent<RectTransform>().rect.height;
                            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        }

                        // Any FrameworkBaseDlg subclass on the prefab root is used as is, and T is
                        // added only when none exists. Later lookups by T find this entry only if
                        // its exact type is T.
                        FrameworkBaseDlg childComponent = prefab.GetComponent<FrameworkBaseDlg>();
                        if (childComponent == null)
                        {
                            childComponent = prefab.AddComponent<T>();
                        }
                        if (childComponent != null)
                        {
                            // Every open dialog is paused before the new one is pushed and
                            // entered, so the new dialog is the only unpaused one.
                            foreach (FrameworkBaseDlg panel in _listVLBaseDlg)
                            {
                                if (panel != null)
                                {
                                    panel.OnPause();
                                }
                            }

                            _listVLBaseDlg.Add(childComponent);
                            childComponent.OnEnter();

                            return childComponent;
                        }
                    }
                }
            }

            return dlg;
        }

        /// <summary>
        /// 关闭界面出栈
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public void CloseWnd<T>() where T : FrameworkBaseDlg
        {
            FrameworkBaseDlg dlg = GetPDType<T>();
            if (dlg == null)
            {
                return;
            }

            // OnExit runs before the object is destroyed through FrameworkUIResourceManager. The
            // entry is then removed and the new top resumed.
            dlg.OnExit();
            FrameworkUIResourceManager.Instance.Destroy(dlg.gameObject);
            _listVLBaseDlg.Remove(dlg);
            ResumeTopWnd();
        }

        /// <summary>
        /// Non-generic form for a type known only at run time, as used by ClickOutsideClose.
        /// </summary>
        public void CloseWnd(Type type)
        {
            FrameworkBaseDlg dlg = GetPDType(type);
            if (dlg == null)
            {
                return;
            }

            dlg.OnExit();
            FrameworkUIResourceManager.Instance.Destroy(dlg.gameObject);
            _listVLBaseDlg.Remove(dlg);
            ResumeTopWnd();
        }

        /// <summary>
        /// Resumes only the last non-null entry, whether or not it was paused. An empty list does
        /// nothing.
        /// </summary>
        private void ResumeTopWnd()
        {
            for (int i = _listVLBaseDlg.Count - 1; i >= 0; i--)
            {
                if (_listVLBaseDlg[i] != null)
                {
                    _listVLBaseDlg[i].OnResume();
                    return;
                }
            }
        }


        public void ShowDlg<T>(bool bShow) where T : FrameworkBaseDlg
        {
            FrameworkBaseDlg dlg = GetPDType<T>();
            if (dlg == null)
            {
                return;
            }

            dlg.Show(bShow);
        }

        private void ShowDlg(bool bShow, Type t)
        {
            FrameworkBaseDlg dlg = GetPDType(t);
            if (dlg == null)
            {
                return;
            }

            dlg.Show(bShow);
        }

        /// <summary>
        /// Looks the dialog up again by its type. It toggles the first listed dialog of that exact
        /// type, and does nothing if the item never went through OpenWnd.
        /// </summary>
        private void ShowDlg(FrameworkBaseDlg item, bool bShow)
        {
            Type t = item.GetType();
            ShowDlg(bShow, t);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public bool InitCanvas()
        {
            // The resource manager is initialised first, because the scene scan that follows may
            // already destroy dialogs through it.
            FrameworkUIResourceManager.Instance.Init();
            return OnEnterScene();
        }

        /// <summary>
        /// 关闭所有界面
        /// </summary>
        public void CloseAllWnd()
        {
            if (_mainCanvas == null)
            {
                return;
            }
            // GetComponentsInChildren skips inactive objects by default, so hidden dialogs and
            // dialogs outside the main canvas are not closed here. The top dialog is not resumed
            // afterwards.
            FrameworkBaseDlg[] dlgs = _mainCanvas.GetComponentsInChildren<FrameworkBaseDlg>();
            if (dlgs == null)
            {
                return;
            }

            foreach (FrameworkBaseDlg it in dlgs)
            {
                if (null == it)
                    continue;

                // Dialogs flagged bDontDeatory are hidden through ShowDlg, which only affects
                // dialogs in the list, and they stay in the list.
                if (it.bDontDeatory)
                {
                    ShowDlg(it, false);
                    continue;
                }
                FrameworkBaseDlg dlg = it;
                if (dlg == null)
                {
                    continue;
                }

                // Dialogs with this type name are neither hidden nor destroyed.
                if (dlg.GetType().Name == "DlgOLMapProgressMultiCopyMap")
                {
                    continue;
                }
                dlg.OnExit();
                FrameworkUIResourceManager.Instance.Destroy(dlg.gameObject);
                _listVLBaseDlg.Remove(dlg);
            }
        }


        /// <summary>
        /// Dialogs hidden by the latest HideAllDlg call. Each call clears the list first, so an
        /// earlier set is forgotten.
        /// </summary>
        List<FrameworkBaseDlg> m_lstHideDlg = new List<FrameworkBaseDlg>();
        public void HideAllDlg()
        {
            if (_mainCanvas == null)
            {
                return;
            }
            FrameworkBaseDlg[] dlgs = _mainCanvas.GetComponentsInChildren<FrameworkBaseDlg>();
            if (dlgs == null)
            {
                return;
            }
            m_lstHideDlg.Clear();
            // Every active dialog under the main canvas is recorded, even if it is not in the
            // list, but ShowDlg only hides those that are.
            foreach (FrameworkBaseDlg it in dlgs)
            {
                if (null == it)
                    continue;

                m_lstHideDlg.Add(it);
                ShowDlg(it, false);
            }
        }

        /// <summary>
        /// Walks the open-dialog list, not the recorded set. With bAllDlg true every listed dialog
        /// is shown; otherwise only listed dialogs that HideAllDlg also recorded. Does nothing if
        /// no main canvas has been found.
        /// </summary>
        public void ResumeHideDlg(bool bAllDlg = false)
        {
            if (_mainCanvas == null)
            {
                return;
            }
            foreach (FrameworkBaseDlg it in _listVLBaseDlg)
            {
                if (null == it)
                    continue;

                if (bAllDlg || m_lstHideDlg.Contains(it))
                {
                    ShowDlg(it, true);
                }
            }
        }
    }
}
