/*
 * Declares the UIResInfo attribute and DlgBase, the MonoBehaviour that every dialog shown here
 * derives from. Subclasses do their setup in OnEnter and their teardown in OnExit, and they must
 * call the base versions so the language-change subscription stays paired. OnExit also reports the
 * exit through onExitAction, which DlgMain relies on to restore its view stack.
 */
using MultiLanguage;
using System;
using Tomato;
using UnityEngine;
using SylaTec;

namespace ValsaRo
{
    /// <summary>
    /// Attribute that carries a dialog's resource path, name and manifest path. Single defaults to
    /// true, and DlgFilePageView sets it to false.
    /// </summary>
    public class UIResInfo : System.Attribute
    {
        private string manifestPath;
        public string ResPath { get { return resPath; }set { resPath = value; } }
        public bool Single { get { return single; }set { single = value; } }
        public string ResName { get { return resName; }set { resName = value; } }
        public string ManifestPath { get => manifestPath; set => manifestPath = value; }

        private string resPath = string.Empty;
        private bool single = true;
        private string resName = string.Empty;
    }

    /// <summary>
    /// 基类脚本
    /// 生命周期管理（Awake里面调用OnEnter，OnDestroy里面调用OnExit)
    /// </summary>
    public class DlgBase : MonoBehaviour
    {
        private bool isAutoClose;
        private bool haveFriendDlgs;

        /// <summary>
        /// 本窗口显示的时候其他显示的窗口
        /// </summary>
        protected GameObject BindObj = null;

        protected bool IsAutoClose { get { return isAutoClose; }set { isAutoClose = value; } }

        protected bool HaveFriendDlgs { get { return haveFriendDlgs; }set { haveFriendDlgs = value; } }

        #region Unity生命周期
        private void Awake()
        {
            OnEnter();
        }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// OnExit runs first, so handlers are removed and exit listeners are notified before the
        /// dialog is passed to UIManager.Close.
        /// </summary>
        private void OnDestroy()
        {
            OnExit();

            UIManager.Instance.Close(this);
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
        #endregion

        #region 生命周期

        protected virtual void OnEnter()
        {
            MultiLanguageManager.Instance.OnLanguageChanged += Instance_OnLanguageChanged;
        }

        protected virtual void OnExit()
        {
            MultiLanguageManager.Instance.OnLanguageChanged -= Instance_OnLanguageChanged;

            if (onExitAction != null)
            {
                onExitAction(this);
            }

            AssetUnloadHelper.UnloadUnusedAssets();
        }
        #endregion

        #region 事件相关

        /// <summary>
        /// Invoked from OnExit with the exiting dialog as its argument. DlgMain adds
        /// OnCloseMainContainerDlg here so it can reopen the top entry of its stack.
        /// </summary>
        public Action<DlgBase> onExitAction;
        #endregion

        /// <summary>
        /// Returns null when this object has no RectTransform. Otherwise it returns the four
        /// corners in the order GetWorldCorners gives them, each projected to screen pixels through
        /// the UI camera.
        /// </summary>
        public virtual Vector2[] GetScreenCorners()
        {
            Vector2[] result = null;
            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                result = new Vector2[4];
                Vector3[] corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                for (int i = 0; i < corners.Length; i++)
                {
                    Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[i]);
                    result[i] = screenPoint;
                }
            }

            return result;
        }

        private void OnBindGameObjectHide()
        {
            UIManager.Instance.Close(this);
        }

        private void Instance_OnLanguageChanged(object sender, EventArgs e)
        {
            SetLanguage();
        }

        /// <summary>
        /// Called on each language change between OnEnter and OnExit; overrides refresh their texts
        /// here.
        /// </summary>
        protected virtual void SetLanguage()
        {

        }
    }
}
