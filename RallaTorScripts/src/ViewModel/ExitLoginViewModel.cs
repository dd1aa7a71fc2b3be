/*
 * Drives the logged-in and exit parts of an ExitLoginView. The constructor stores the view, and
 * Initialize runs the base setup and then the login-state check. BindingViewModel, which overrides
 * a base-class hook, attaches the click handlers, and those handlers switch which panels are
 * active.
 */
using RallaTor.Scripts.Core;
using RallaTor.Scripts.View;
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.ViewModel
{
    /// <summary>
    /// 退出登录视图模型
    /// </summary>
    public class ExitLoginViewModel : AbstractViewModel
    {
        private ExitLoginView _exitLoginView;

        public ExitLoginViewModel(ExitLoginView view)
        {
            // Rejecting a null view here lets every handler use _exitLoginView without its own
            // null checks.
            if (view == null) throw new System.ArgumentNullException(nameof(view));
            _exitLoginView = view;
        }

        public override void Initialize()
        {
            base.Initialize();
            LoginStateChecker();
        }

        protected override void BindingViewModel()
        {

            _exitLoginView.BtnShowExitPanel.onClick.AddListener(OnShowExitPanelClick);
            _exitLoginView.BtnExitLogin.onClick.AddListener(OnExitLoginClick);
            _exitLoginView.BtnLogin.onClick.AddListener(OnLogInClick);
            _exitLoginView.BtnRegister.onClick.AddListener(OnRegisterClick);

            // Both buttons get the same three colors, so the text styling of the login and
            // register buttons stays matched.
            _exitLoginView.BtnLogin.gameObject.LinkAllButtonTextColor(
                    new Color(0.99215686f, 0.972549f, 1, 1), new Color(0.27450982f, 0.21176471f, 0.3372549f, 1), new Color(0.15686275f, 0.10980392f, 0.20784314f, 1));

            _exitLoginView.BtnRegister.gameObject.LinkAllButtonTextColor(
                    new Color(0.99215686f, 0.972549f, 1, 1), new Color(0.27450982f, 0.21176471f, 0.3372549f, 1), new Color(0.15686275f, 0.10980392f, 0.20784314f, 1));

        }

        private void LoginStateChecker()
        {

        }

        /// <summary>
        /// Opening the exit popup hides the login-or-register panel, so only one of the two is
        /// shown.
        /// </summary>
        private void OnShowExitPanelClick()
        {
            _exitLoginView.ExitPopupPanel.SetActive(true);
            _exitLoginView.LoginOrRegisterPanel.SetActive(false);
        }
        private void OnExitLoginClick()
        {
            // Confirming exit turns the three panels from popup shown back to login-or-register
            // shown, with the popup and the logged-in panel hidden.
            _exitLoginView.LoginOrRegisterPanel.SetActive(true);
            _exitLoginView.ExitPopupPanel.SetActive(false);
            _exitLoginView.AlreadyLoginPanel.SetActive(false);
        }
        private void OnLogInClick()
        {
        }
        private void OnRegisterClick()
        {
        }
    }
}
