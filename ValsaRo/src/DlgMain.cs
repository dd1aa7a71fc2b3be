/*
 * Main screen, with an upper container that shows one view at a time and a lower slot holding the
 * menu bar. _upPanelList is a stack of view types whose last entry is the view on top. Adding a
 * new type closes the views below it, and removing or closing the top view reopens the entry
 * beneath it. Menu-bar toggles pick the root view, and each container view's exit comes back
 * through onExitAction so the stack can restore itself.
 */
using SylaTec;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgmain.ab")]
    class DlgMain : DlgBase, IReturn
    {
        private Transform _upPanel;
        private Transform _downPanel;
        /// <summary>
        /// View types ordered oldest first; a type is appended only when absent, so each type
        /// appears at most once.
        /// </summary>
        private List<Type> _upPanelList = new List<Type>();
        /// <summary>
        /// Dialog opened for each toggle that is currently on, so turning the toggle off closes
        /// that exact instance.
        /// </summary>
        private Dictionary<DlgDownMenuBar.ToggleType, DlgBase> _objDic = new Dictionary<DlgDownMenuBar.ToggleType, DlgBase>();

        protected override void OnEnter()
        {
            base.OnEnter();
            _upPanel = transform.Find("UpPanel");
            _downPanel = transform.Find("DownPanel");

            OpenDownMenubar(_downPanel);

            RegisterReturn();
        }

        protected override void OnExit()
        {
            base.OnExit();
            RemoveAllMainContanerDlg();

            UnregisterReturn();
        }

        void OpenDownMenubar(Transform parent)
        {
            var dlgMenuBar = UIManager.Instance.Open<DlgDownMenuBar>();

            dlgMenuBar.OnToggleChanged += MenubarValueChanged;

            RectTransform rect = dlgMenuBar.transform as RectTransform;
            rect.SetParent(parent);
            // Zeroing both offsets stretches the menu bar to fill its parent.
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;

            // Opens the Recent view to match the Recent toggle that DlgDownMenuBar turns on in its
            // OnEnter.
            MenubarValueChanged(true, DlgDownMenuBar.ToggleType.Recent);
        }

        void MenubarValueChanged(bool isOn, DlgDownMenuBar.ToggleType toggleType)
        {
            if (isOn)
            {
                DlgBase dlgBase = null;

                switch (toggleType)
                {
                    case DlgDownMenuBar.ToggleType.Recent:
                        dlgBase = UIManager.Instance.Open<DlgRecentMainView>();
                        break;
                    case DlgDownMenuBar.ToggleType.Share:
                        dlgBase = UIManager.Instance.Open<DlgShareMainView>();
                        break;
                    case DlgDownMenuBar.ToggleType.Effect:
                        dlgBase = UIManager.Instance.Open<DlgEffectMainView>();
                        break;
                    case DlgDownMenuBar.ToggleType.Personal:
                        dlgBase = UIManager.Instance.Open<DlgPersonalMainView>();
                        break;
                }

                if (dlgBase == null)
                    return;
                _objDic[toggleType] = dlgBase;

                AddDlgToMainContainer(dlgBase);
            }
            else
            {
                if (_objDic.ContainsKey(toggleType))
                {
                    // Clears the whole stack first. RemoveAllMainContanerDlg detaches the exit
                    // callback before closing each view, so those closes do not reopen anything.
                    RemoveAllMainContanerDlg();
                    UIManager.Instance.Close(_objDic[toggleType]);
                    _objDic.Remove(toggleType);
                }
            }
        }

        /// <summary>
        /// Parents the view into the upper panel, stretches it to fill the panel, and subscribes to
        /// its exit. Example: with stack [Recent], adding DlgFilePageView gives [Recent,
        /// DlgFilePageView] and closes the open Recent instance, but Recent stays listed so it can
        /// return. A type that is already listed is only reparented.
        /// </summary>
        public void AddDlgToMainContainer(DlgBase dlgBase)
        {
            if (dlgBase == null)
                return;

            dlgBase.onExitAction += OnCloseMainContainerDlg;
            RectTransform rect = dlgBase.transform as RectTransform;
            rect.SetParent(_upPanel, false);
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;

            Type dlgType = dlgBase.GetType();
            // 每个type的窗口只会有一个实例，已经存在队列中的不会重复加入
            if (!_upPanelList.Contains(dlgType))
            {
                _upPanelList.Add(dlgType);
                // Starts at Count - 2 to skip the type that was just appended.
                for (int i = _upPanelList.Count - 2; i >= 0; i--)
                {
                    DlgBase existDlgBase = UIManager.Instance.GetExistDlg(_upPanelList[i]);
                    if (existDlgBase != null)
                    {
                        UIManager.Instance.Close(existDlgBase);
                    }
                }
            }
        }

        /// <summary>
        /// Pops a view type. Only when it was the top entry (its old position equals the new Count)
        /// is the new top reopened, and only if no instance of it exists. Example: from [Recent,
        /// DlgFilePageView], removing DlgFilePageView at position 1 leaves Count 1, so Recent is
        /// opened and reparented without changing the list.
        /// </summary>
        public void RemoveDlgFromMainContainer(DlgBase dlgBase)
        {
            if (dlgBase == null)
                return;

            Type dlgType = dlgBase.GetType();
            int pos = _upPanelList.IndexOf(dlgType);
            if (pos >= 0)
            {
                _upPanelList.RemoveAt(pos);

                if (pos == _upPanelList.Count)
                {
                    if (_upPanelList.Count > 0)
                    {
                        DlgBase destDlg = UIManager.Instance.GetExistDlg(_upPanelList[_upPanelList.Count - 1]);
                        if (destDlg == null)
                        {
                            DlgBase dlgBaseObj = UIManager.Instance.Open(_upPanelList[_upPanelList.Count - 1]);
                            AddDlgToMainContainer(dlgBaseObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes every listed view after detaching the exit callback, then empties the stack; used
        /// when a toggle turns off and when DlgMain exits.
        /// </summary>
        void RemoveAllMainContanerDlg()
        {
            for(int i = 0; i < _upPanelList.Count; i++)
            {
                DlgBase dlgBase = UIManager.Instance.GetExistDlg(_upPanelList[i]);
                if (dlgBase != null)
                {
                    dlgBase.onExitAction -= OnCloseMainContainerDlg;
                    UIManager.Instance.Close(dlgBase);
                }
            }

            _upPanelList.Clear();
        }

        /// <summary>
        /// 已知曾经向dlgBase的exitaction上注册过该方法，在AddDlgToMainContainer加过，在RemoveAllMainContanerDlg调过close移除过
        /// </summary>
        /// <param name="dlgBase"></param>
        void OnCloseMainContainerDlg(DlgBase dlgBase)
        {
            if (dlgBase == null)
                return;

            // Reopens the top type when a view below it exits. Example: when adding
            // DlgFilePageView closes Recent, this runs for Recent, and since the top
            // DlgFilePageView already exists, nothing reopens.
            Type dlgType = dlgBase.GetType();
            if (_upPanelList.Contains(dlgType) && _upPanelList.Count > 0)
            {
                Type openType = _upPanelList[_upPanelList.Count - 1];
                if (openType != dlgType)
                {
                    DlgBase destBase = UIManager.Instance.GetExistDlg(openType);
                    if (destBase == null)
                    {
                        DlgBase dlgBaseObj = UIManager.Instance.Open(openType);
                        AddDlgToMainContainer(dlgBaseObj);
                    }
                }
            }
        }

        public void RegisterReturn()
        {
            ResponseReturn.Register(this);
        }

        public void UnregisterReturn()
        {
            ResponseReturn.Unregister(this);
        }

        /// <summary>
        /// Pressing return on the main screen quits the application.
        /// </summary>
        public void OnReturn()
        {
            Application.Quit();
        }
    }
}
