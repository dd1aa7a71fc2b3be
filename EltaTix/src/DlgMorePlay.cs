/*
 * A modal menu dialog with two buttons that start playback, either from the first page or from the
 * current page. OnEnter finds the child widgets, subscribes to PPTStateManager transitions,
 * registers with ModalProxy and sets the localized labels; OnExit undoes the subscription and the
 * registration. Either button first reports its label and its button object to listeners added
 * through AddListener. It then may transition to BeginPlay, and it always closes the dialog. Any
 * transition into BeginPlay also closes it.
 */
using Autofac;
using GalroRo;
using SylaTec;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgmoreplay.ab")]
    class DlgMorePlay : DlgBase, IModal
    {
        /// <summary>
        /// Callers fill this list through BtnList. The click handlers index entries 0 and 1
        /// directly, so the list needs at least two entries before either button is clicked.
        /// </summary>
        List<GameObject> _btnList = new List<GameObject>();

        RectTransform _containerRT;

        Text _txtBeginPlay;
        Text _txtNowOnPlay;

        Button _btnBeginPlay;
        Button _btnNowOnPlay;

        /// <summary>
        /// Multicast listeners. Each receives a button label with its shortcut marker removed, plus
        /// the matching entry of _btnList.
        /// </summary>
        UnityEngine.Events.UnityAction<string, GameObject> _onSetLanguage;

        public List<GameObject> BtnList { get { return _btnList; } }

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            // The container is resolved first because both button paths below are relative to it.
            _containerRT = transform.FindDeepChildComponent<RectTransform>("container");
            _btnBeginPlay = _containerRT.FindDeepChildComponent<Button>("items/BtnBeginPlay");
            _btnBeginPlay.onClick.AddListener(OnBtnBeginPlayClick);
            _txtBeginPlay = _containerRT.FindDeepChildComponent<Text>("items/BtnBeginPlay/Text");

            _btnNowOnPlay = _containerRT.FindDeepChildComponent<Button>("items/BtnNowOnPlay");
            _btnNowOnPlay.onClick.AddListener(OnBtnNowOnPlayClick);
            _txtNowOnPlay = _containerRT.FindDeepChildComponent<Text>("items/BtnNowOnPlay/Text");

            // The handler is added here and removed in OnExit, so each entry holds one subscription.
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;

            // Paired with UnregisterModal in OnExit, so each open dialog is registered exactly
            // once.
            RegisterModal();

            // Runs after both Text references are assigned, since SetLanguage writes into them.
            SetLanguage();
        }

        protected override void OnExit()
        {
            base.OnExit();

            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            UnregisterModal();
        }

        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Only a transition into BeginPlay acts: it closes the dialog. AppStart and AppExit do
            // nothing.
            switch (e.CurState)
            {
                case FSMStateEnum.AppStart:
                    break;
                case FSMStateEnum.BeginPlay:
                    UIManager.Instance.Close(this);
                    break;
                case FSMStateEnum.AppExit:
                    break;
            }
        }

        void OnBtnBeginPlayClick()
        {
            // The literal "(W)" is stripped from the localized label before it is sent to
            // listeners.
            _onSetLanguage?.Invoke(MultiLanguageDef.MenuBar_Text_BeginPlay.Replace("(W)", ""), _btnList[0]);
            // Playback starts only when a file is open and has at least one page. It then jumps to
            // page 0 before the transition.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
            {
                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, 0);
                PPTStateManager.Instance.Transite(FSMStateEnum.BeginPlay);
            }
            // Runs whether or not playback started, so the dialog closes on every click.
            CloseSelf();
        }

        void OnBtnNowOnPlayClick()
        {
            _onSetLanguage?.Invoke(MultiLanguageDef.MenuBar_Text_NowOnPlay.Replace("(D)", ""), _btnList[1]);
            // Unlike the first button, this keeps the current page and only requires that one
            // exists.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                PPTStateManager.Instance.Transite(FSMStateEnum.BeginPlay);
            }
            CloseSelf();
        }

        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }

        /// <summary>
        /// Valid only after OnEnter, because _containerRT is assigned there.
        /// </summary>
        public void SetAnchorPosition(Vector2 anchorPosition)
        {
            _containerRT.anchoredPosition = anchorPosition;
        }

        public void AddListener(UnityEngine.Events.UnityAction<string, GameObject> callback)
        {
            _onSetLanguage += callback;
        }
        public void RomeListener(UnityEngine.Events.UnityAction<string, GameObject> callback)
        {

            _onSetLanguage -= callback;
        }

        protected override void SetLanguage()
        {
            base.SetLanguage();
            _txtBeginPlay.text = MultiLanguageDef.MenuBar_Text_BeginPlay;
            _txtNowOnPlay.text = MultiLanguageDef.MenuBar_Text_NowOnPlay;
        }
        /// <summary>
        /// The base close runs first, then the dialog is also closed through UIManager.
        /// </summary>
        protected override void CloseSelf()
        {
            base.CloseSelf();
            UIManager.Instance.Close(this);
        }
    }
}
