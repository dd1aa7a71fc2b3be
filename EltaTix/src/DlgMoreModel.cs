/*
 * Pop-up menu with two buttons for inserting a 3D model. ModuleUIManager decides each button's
 * visibility by name. OnEnter registers the menu with ModalProxy and subscribes to state changes,
 * and OnExit undoes both. A click closes the menu first and then invokes the matching callback set
 * by whoever opened it. SetPosByRect places the item panel at a given rect's bottom-left corner.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(
        ResPath = "ThirdPlugins/3DPPTEditor/dlgmoremodel.ab"
    )]
    class DlgMoreModel : DlgBase, IModal
    {
        private Text _txtNDR;
        private Text _txtLocal;

        private RectTransform _itemsPanel;
        public UnityEngine.Events.UnityAction OnInsertNDRClickEvent;
        public UnityEngine.Events.UnityAction OnInsertLocalClickEvent;

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            _itemsPanel = transform.Find("Items") as RectTransform;
            Button btnNDR = transform.FindDeepChildComponent<Button>("BtnInsertNDR");
            btnNDR.onClick.AddListener(OnBtnInsertNDRClick);
            _txtNDR = transform.FindDeepChildComponent<Text>("BtnInsertNDR/Text");
            // Visibility comes from ModuleUIManager per button name, so a button can be hidden
            // while its click listener stays attached.
            btnNDR?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("BtnInsertNDR"));

            Button btnLocal = transform.FindDeepChildComponent<Button>("BtnInsertLocal");
            btnLocal.onClick.AddListener(OnBtnInsertLocalClick);
            _txtLocal = transform.FindDeepChildComponent<Text>("BtnInsertLocal/Text");
            btnLocal?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("BtnInsertLocal"));
           
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransitionChanged;
            RegisterModal();
            SetLanguage();
        }
        
        private void OnStateTransitionChanged(object sender, StateTransitionEventArgs e)
        {
            // Only a switch into SLIDE_OVERVIEW closes the menu; EDITOR and SLIDE_SHOW leave it
            // open.
            switch (e.CurState)
            {
                case FSMStateEnum.EDITOR:
                    break;
                case FSMStateEnum.SLIDE_OVERVIEW:
                    UIManager.Instance.Close(this);
                    break;
                case FSMStateEnum.SLIDE_SHOW:
                    break;
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransitionChanged;
            UnregisterModal();
        }

        private void OnBtnInsertNDRClick()
        {
            // The menu closes before the callback runs, so the callback always sees it already
            // closed.
            CloseSelf();

            if (OnInsertNDRClickEvent != null)
            {
                OnInsertNDRClickEvent();
            }
        }

        private void OnBtnInsertLocalClick()
        {
            CloseSelf();

            if (OnInsertLocalClickEvent != null)
            {
                OnInsertLocalClickEvent();
            }
        }

        protected override void SetLanguage()
        {
            base.SetLanguage();
            // Each label is filled only if it was found in OnEnter. Both receive localized text
            // before SetTextWithEllipsis is called with 112.
            if (_txtLocal)
            {
                _txtLocal.text = MultiLanguageDef.Ndr_Import3dLocal;
                _txtLocal.SetTextWithEllipsis(112);
            }
            if (_txtNDR)
            {
                _txtNDR.text = MultiLanguageDef.Ndr_Import3dOnline;
                _txtNDR.SetTextWithEllipsis(112);
            }
        }

        public void SetPosByRect(RectTransform rect)
        {
            Vector3[] corners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners[0]
            // is the rect's bottom-left corner.
            rect.GetWorldCorners(corners);
            Vector3 anchorP = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
            anchorP.x = Mathf.RoundToInt(anchorP.x);
            // Screen y counts up from the bottom, and subtracting Screen.height turns it into a
            // negative offset below the top edge. For example, y 300 on a 1080-high screen gives
            // -780.
            anchorP.y = Mathf.RoundToInt(anchorP.y) - Screen.height;
            _itemsPanel.anchoredPosition = anchorP;
        }

        private void CloseSelf()
        {
            UIManager.Instance.Close(this);
        }

        /// <summary>
        /// RegisterModal is called in OnEnter and UnregisterModal in OnExit, keeping ModalProxy's
        /// registration paired with the menu's lifetime.
        /// </summary>
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
}
