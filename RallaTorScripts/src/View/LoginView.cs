/*
 * Binds the login window's child widgets (inputs, toggles, buttons, texts, the region dropdown and
 * the third-party panels) to fields and exposes them as properties for a controller to drive.
 * Awake resolves everything under the child named Panel through GetChildCompoenet, which yields
 * null rather than throwing for a missing path, and then makes the view the last sibling. When an
 * input object lacks a CustomInputField, one is added and its text and placeholder are hooked up.
 * The panel is re-anchored to the top-left and then recentred every frame by RectKeepCenter while
 * Center is true. The extension class also lets a button's texts follow pointer colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    public class LoginView : MonoBehaviour
    {
        // 居中显示
        public bool Center = true;

        // 按钮
        private Button _btnClose;
        private Button _btnLogin;
        private Button _btnVisitorLogin;
        private GameObject _btnMore;

        private Transform _tpPanel;
        private Transform _tpBtnPanel;
        private Transform _moreTpBtnPanel;

        private Button _btnforgetPassword;
        private Button _btnrigisterRightnow;

        private CustomInputField _userNameInput;
        private CustomInputField _passwordInput;

        private Toggle _rememberPasswordToggle;
        private Toggle _autoLoginToggle;

        private GameObject _tipPanel;

        // 下拉列表
        private Dropdown _dropdownLocationSelect;

        // 输入错误提示
        private GameObject _errorTipPanel_InputError;

        private Button _btnforgetPassword2;

        // 游客登录清空输入框按钮
        private Button _btnClearInput;

        // 第三方登录
        private GameObject _thirdPartyPanelBG;
        private GameObject _thirdPartyPanel;

        // 文本内容
        private Text _loginTitleText;
        private Text _usernameHolderText;
        private Text _passwordHolderText;
        private Text _errorTipText;
        private Text _errorTipForgetPwdText;
        private Text _rememberPwdText;
        private Text _autoLoginText;
        private Text _forgetPwdText;
        private Text _loginBtnText;
        private Text _visitorBtnText;
        private Text _noAccountText;
        private Text _registerText;
        private Text _thirdPlatformText;
        private Text _tipText;
        private Text _thirdLoginLoadingText;

        /// <summary>
        /// This is the RectTransform of _panel, cached once in RegisterUiComponent so Update does
        /// not look it up each frame; it is null when Panel has none.
        /// </summary>
        private RectTransform _panelRect;

        /// <summary>
        /// Holds the child named Panel; when it is missing, every other field and property stays
        /// null.
        /// </summary>
        private Transform _panel;

        public GameObject TPPanel => _thirdPartyPanel;
        public GameObject TPPanelBG => _thirdPartyPanelBG;
        public Button BtnClose => _btnClose;
        public Button BtnLogin => _btnLogin;
        public Button BtnVLogin => _btnVisitorLogin;
        public GameObject BtnMore => _btnMore;
        public Transform ThirdPartyLogin => _tpPanel;
        public Transform TpBtnPanel => _tpBtnPanel;
        public Transform MoreTpBtnPanel => _moreTpBtnPanel;

        public Button BtnForgetPassword => _btnforgetPassword;
        public Button BtnRegisterRightNow => _btnrigisterRightnow;
        public Toggle RememberPasswordToggle { get => _rememberPasswordToggle; set => _rememberPasswordToggle = value; }

        public Toggle AutoLoginToggle { get => _autoLoginToggle; set => _autoLoginToggle = value; }

        public GameObject TipPanel => _tipPanel;


        // 用户名及密码
        public CustomInputField UserNameInput { get => _userNameInput; set => _userNameInput = value; }
        public CustomInputField PasswordInput { get => _passwordInput; set => _passwordInput = value; }


        public GameObject ErrorTipPanel_InputError => _errorTipPanel_InputError;
        public Button BtnforgetPassword2 => _btnforgetPassword2;

        // 下拉列表
        public Dropdown DropdownLocationSelect => _dropdownLocationSelect;
        public Button BtnClearInput => _btnClearInput;
        public Text LoginTitleText => _loginTitleText;
        public Text UsernameHolderText => _usernameHolderText;
        public Text PasswordHolderText => _passwordHolderText;
        public Text ErrorTipText => _errorTipText;
        public Text ErrorTipForgetPwdText => _errorTipForgetPwdText;
        public Text RememberPwdText => _rememberPwdText;
        public Text AutoLoginText => _autoLoginText;
        public Text ForgetPwdText => _forgetPwdText;
        public Text LoginBtnText => _loginBtnText;
        public Text VisitorBtnText => _visitorBtnText;
        public Text NoAccountText => _noAccountText;
        public Text RegisterText => _registerText;
        public Text ThirdPlatformText => _thirdPlatformText;
        public Text TipText => _tipText;
        public Text ThirdLoginLoadingText => _thirdLoginLoadingText;

        public Transform Panel => _panel;


        // Use this for initialization
        void Awake()
        {
            // This runs in Awake so the properties are filled before Start methods run.
            RegisterUiComponent();
            // 设置其为最下层物体，避免挡住登录面板
            gameObject.transform.SetAsLastSibling();
        }

        // Update is called once per frame
        void Update()
        {
            // Recentring every frame keeps the panel centred after the screen or parent size
            // changes.
            RectKeepCenter(_panelRect);
        }


        private void RegisterUiComponent()
        {
            _panel = transform.Find("Panel");
            if (_panel == null)
            {
            }
            else
            {
                // Paths are relative to Panel, and a missing path yields null rather than an
                // exception.
                _btnClose = _panel.GetChildCompoenet<Button>("TitlePanel/BtnClose");
                _dropdownLocationSelect = _panel.GetChildCompoenet<Dropdown>("LocationPanel/DropdownLocationSelect");

                // The ?. operator gives null instead of throwing when this tip object is missing.
                _errorTipPanel_InputError = _panel.Find("ErrorTipPanel/InputErrorTip")?.gameObject;
                _btnforgetPassword2 = _panel.GetChildCompoenet<Button>("ErrorTipPanel/InputErrorTip/BtnForgetPassword");
                _userNameInput = _panel.GetChildCompoenet<CustomInputField>("InputPanel/UserNameInputField");
                _passwordInput = _panel.GetChildCompoenet<CustomInputField>("InputPanel/PasswordInputField");

                try
                {
                    // Unity objects convert to bool, false when null or destroyed, so this branch
                    // runs when the object has no CustomInputField. The branch adds one and wires
                    // its Text child and placeholder by name. The input object itself must exist,
                    // because the next lines dereference the added component.
                    if (_userNameInput == false)
                    {
                        _userNameInput = _panel.Find("InputPanel/UserNameInputField")?.gameObject.AddComponent<CustomInputField>();
                        _userNameInput.textComponent = _userNameInput.transform.Find("Text")?.GetComponent<Text>();
                        _userNameInput.placeholder = _userNameInput.transform.Find("UserNameHolderText")?.GetComponent<Text>();
                    }

                    if (_passwordInput == false)
                    {
                        _passwordInput = _panel.Find("InputPanel/PasswordInputField")?.gameObject.AddComponent<CustomInputField>();
                        _passwordInput.textComponent = _passwordInput.transform.Find("Text")?.GetComponent<Text>();
                        _passwordInput.placeholder = _passwordInput.transform.Find("PasswordHolderText")?.GetComponent<Text>();
                        // The Password content type masks the typed characters.
                        _passwordInput.contentType = InputField.ContentType.Password;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // The clear button is a child of the user name input.
                _btnClearInput = _panel.GetChildCompoenet<Button>("InputPanel/UserNameInputField/BtnClear");
                _rememberPasswordToggle = _panel.GetChildCompoenet<Toggle>("OptionPanel/RemeberPassword");
                _autoLoginToggle = _panel.GetChildCompoenet<Toggle>("OptionPanel/AutoLogin");
                _btnforgetPassword = _panel.GetChildCompoenet<Button>("OptionPanel/BtnForgetPassword");
                _btnLogin = _panel.GetChildCompoenet<Button>("BtnLoginPanel/BtnLogin");
                _btnVisitorLogin = _panel.GetChildCompoenet<Button>("BtnLoginPanel/BtnVLogin");
                _btnrigisterRightnow = _panel.GetChildCompoenet<Button>("GotoRegister/BtnRegister");
                _tpPanel = _panel.Find("ThirdPartyLogin");
                // _tpBtnPanel, _btnMore and _moreTpBtnPanel are chained through ?., so a missing
                // ThirdPartyLogin leaves all three null.
                _tpBtnPanel = _tpPanel?.Find("Panel");
                _btnMore = _tpBtnPanel?.Find("ButtonMore")?.gameObject;
                _moreTpBtnPanel = _tpBtnPanel?.Find("ButtonMore/MoreBtnPanel");
                _tipPanel = _panel.Find("TipPanel")?.gameObject;
                _thirdPartyPanelBG = _panel.Find("ThirdPartyLoginBG")?.gameObject;
                // This ThirdPartyLogin is a second object under ThirdPartyLoginBG, separate from
                // the _tpPanel found above, and the background starts hidden.
                _thirdPartyPanel = _thirdPartyPanelBG?.transform.Find("ThirdPartyLogin")?.gameObject;
                _thirdPartyPanelBG?.SetActive(false);


                // 文本内容
                _loginTitleText = _panel.GetChildCompoenet<Text>("TitlePanel/LoginTitleText");
                _usernameHolderText = _panel.GetChildCompoenet<Text>("InputPanel/UserNameInputField/UserNameHolderText");
                _passwordHolderText = _panel.GetChildCompoenet<Text>("InputPanel/PasswordInputField/PasswordHolderText");
                _errorTipText = _panel.GetChildCompoenet<Text>("ErrorTipPanel/InputErrorTip/ErrorTipText");
                // The Text is read from the button object itself, not from a child label; the same
                // holds for the forget-password and register texts below.
                _errorTipForgetPwdText = _panel.GetChildCompoenet<Text>("ErrorTipPanel/InputErrorTip/BtnForgetPassword");
                _rememberPwdText = _panel.GetChildCompoenet<Text>("OptionPanel/RememberPwdText");
                _autoLoginText = _panel.GetChildCompoenet<Text>("OptionPanel/AutoLoginText");
                _forgetPwdText = _panel.GetChildCompoenet<Text>("OptionPanel/BtnForgetPassword");
                _loginBtnText = _panel.GetChildCompoenet<Text>("BtnLoginPanel/BtnLogin/LoginBtnText");
                _visitorBtnText = _panel.GetChildCompoenet<Text>("BtnLoginPanel/BtnVLogin/VisitorBtnText");
                _noAccountText = _panel.GetChildCompoenet<Text>("GotoRegister/NoAccountText");
                _registerText = _panel.GetChildCompoenet<Text>("GotoRegister/BtnRegister");
                _thirdPlatformText = _panel.GetChildCompoenet<Text>("ThirdPartyLogin/ThirdTitleText");
                _tipText = _panel.GetChildCompoenet<Text>("TipPanel/TipText");
                // This is looked up under the third-party panel rather than Panel, so it is null
                // when that panel is missing.
                _thirdLoginLoadingText = _thirdPartyPanel?.transform.GetChildCompoenet<Text>("Loading/ThirdLoginLoadingText");

                _panelRect = _panel.GetComponent<RectTransform>();

                if (_panelRect != null)
                {
                    // Anchors and pivot all sit at the top-left corner, so anchoredPosition
                    // measures from the parent's top-left. With both anchors equal, sizeDelta is
                    // the panel's full size, which RectKeepCenter relies on.
                    _panelRect.anchorMax = new Vector2(0, 1);
                    _panelRect.anchorMin = new Vector2(0, 1);
                    _panelRect.pivot = new Vector2(0, 1);
                    RectKeepCenter(_panelRect);
                }

                // The error tip and its forget-password button start hidden.
                _errorTipPanel_InputError?.SetActive(false);
                _btnforgetPassword2?.gameObject.SetActive(false);

                // On iOS and Android the ThirdPartyLogin panel is hidden.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    _tpPanel?.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 居中对齐
        /// <param name="rectTransform"></param>
        /// </summary>
        private void RectKeepCenter(RectTransform rectTransform)
        {
            // Center is read here every frame, so setting it to false leaves the panel wherever it
            // last was.
            if (Center)
            {
                if (rectTransform)
                {
                    // Sizes come from the parent of this view's object, not from the panel's
                    // direct parent. The code falls back to the screen size when there is no
                    // parent or the parent has no RectTransform.
                    RectTransform parentRect = null;

                    if (transform.parent != null)
                    {
                        parentRect = transform.parent.GetComponent<RectTransform>();
                    }

                    if (parentRect)
                    {
                        // x is half the spare width, and y is negative because y grows upward from
                        // a top-left pivot. For example, a 1920x1080 parent with an 800x600 panel
                        // gives (560, -240). The int casts truncate, so a spare width of 1121
                        // gives 560 rather than 560.5.
                        rectTransform.anchoredPosition = new Vector2((int)((parentRect.rect.width - rectTransform.sizeDelta.x) / 2f), (int)((rectTransform.sizeDelta.y - parentRect.rect.height) / 2f));
                    }
                    else
                    {
                        // This is the same formula using Screen.width and Screen.height in pixels.
                        rectTransform.anchoredPosition = new Vector2((int)((Screen.width - rectTransform.sizeDelta.x) / 2f), (int)((rectTransform.sizeDelta.y - Screen.height) / 2f));
                    }
                }
            }
        }
    }


    static class ExtensionMethod
    {
        /// <summary>
        /// Finds a descendant by a slash-separated path relative to trans and returns its T
        /// component. It returns null when the path is missing, and GetComponent gives null when
        /// the object lacks T.
        /// </summary>
        internal static T GetChildCompoenet<T>(this Transform trans, string name) where T : Component
        {
            var tran = trans.Find(name);
            if (tran != null)
            {
                return tran.GetComponent<T>();
            }
            else
            {
                return default;
            }
        }

        // The button's texts take the normal, highlighted and pressed colors with the pointer.
        internal static void LinkAllButtonTextColor(this GameObject button, Color normal, Color highlighted, Color pressed)
        {
            // An existing ButtonTextColorLink is reused, so repeated calls only update the colors
            // instead of stacking components.
            var link = button.GetComponent<ButtonTextColorLink>();
            if (link == null)
            {
                link = button.AddComponent<ButtonTextColorLink>();
            }
            link.SetColors(normal, highlighted, pressed);
        }
    }
}
