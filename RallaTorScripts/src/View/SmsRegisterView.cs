/*
 * Holds references to the SMS registration form's controls. Awake looks each one up by hierarchy
 * path under this object, and read-only properties expose them so other code can wire them up. The
 * image identify-code controls are looked up under IdentifyCodePanel instead of the root, and that
 * panel starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    /// <summary>
    /// 短信验证码注册视图（UI 组件引用在运行时绑定）
    /// </summary>
    public class SmsRegisterView : MonoBehaviour
    {
        private Dropdown _dropdownCountryCode;
        private InputField _inputFieldMobileNum;
        private InputField _inputFieldSmsCode;
        private Button _btnSendSms;
        private InputField _inputPassword;
        private InputField _inputConfirmPassword;
        private InputField _inputIdentifyCode;
        private Transform _inputIdentifyPanel;
        private Button _btnIdentifyCode;
        private Button _btnRegister;
        private Button _btnClose;
        private Text _textBtnSendSms;

        /// <summary>
        /// This is the object's own transform, and every lookup path in Awake is relative to it.
        /// </summary>
        private Transform _panel;

        /// <summary>
        /// The getters only return the bound components, so callers can subscribe to events or read
        /// values but cannot replace the references.
        /// </summary>
        public Dropdown DropdownCountryCode => _dropdownCountryCode;
        public InputField InputFieldMobileNum => _inputFieldMobileNum;
        public InputField InputFieldSmsCode => _inputFieldSmsCode;
        public Button BtnSendSms => _btnSendSms;
        public InputField InputPassword => _inputPassword;
        public InputField InputConfirmPassword => _inputConfirmPassword;
        public InputField InputIdentifyCode => _inputIdentifyCode;
        public Button BtnIdentifyCode => _btnIdentifyCode;
        public Button BtnRegister => _btnRegister;
        public Transform InputIdentifyPanel => _inputIdentifyPanel;
        public Button BtnClose => _btnClose;
        public Text TextBtnSendSms => _textBtnSendSms;

        /// <summary>
        /// Binding happens in Awake, which Unity runs before Start, so the properties are filled by
        /// the time Start-time setup code reads them.
        /// </summary>
        private void Awake()
        {
            _panel = transform;
            _dropdownCountryCode = _panel?.GetChildCompoenet<Dropdown>("CountryCodePanel/CountryCodeDropdown");
            _inputFieldMobileNum = _panel?.GetChildCompoenet<InputField>("MobileNumPanel/MobileNumInputField");
            _inputFieldSmsCode = _panel?.GetChildCompoenet<InputField>("SmsCodePanel/SmsCodeInputField");
            _btnSendSms = _panel?.GetChildCompoenet<Button>("SmsCodePanel/SendSmsBtn");
            _inputPassword = _panel?.GetChildCompoenet<InputField>("PasswordPanel/PasswordInputField");
            _inputConfirmPassword = _panel?.GetChildCompoenet<InputField>("ConfirmPasswordPanel/ConfirmPasswordInputField");

            // Find returns null when no child matches, and the null-conditional calls below then
            // leave the identify-code fields null instead of throwing.
            _inputIdentifyPanel = _panel?.Find("IdentifyCodePanel");
            // These paths are relative to IdentifyCodePanel, so the button resolves to
            // IdentifyCodePanel/IdentifyCode/IdentifyCodeBtn from the root.
            _inputIdentifyCode = _inputIdentifyPanel?.GetChildCompoenet<InputField>("IdentifyCodeInputField");
            _btnIdentifyCode = _inputIdentifyPanel?.GetChildCompoenet<Button>("IdentifyCode/IdentifyCodeBtn");

            _btnRegister = _panel?.GetChildCompoenet<Button>("RegisterNowPanel/RegisterNowBtn");
            _btnClose = _panel?.GetChildCompoenet<Button>("ReturnPanel/CloseBtn");

            // 默认图片验证码面板隐藏
            _inputIdentifyPanel.gameObject.SetActive(false);
            InputIdentifyPanel?.gameObject.SetActive(false);
        }
    }
}
