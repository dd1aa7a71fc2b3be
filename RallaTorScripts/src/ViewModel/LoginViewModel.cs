/*
 * Runs a login panel. It binds the view's buttons, toggles, input fields and location dropdown to
 * handlers, restores saved login entries from LoginPanelData, and starts either a password login
 * or a refresh-token login through an ILogin resolved from the container. Initialize loads the
 * stored entries, fills the form, may start an auto login, subscribes to the login events and
 * builds the third-party login model. The handlers share _useToken, _currUserLoginData,
 * _recoverEncryptPassword and _showTipTask. Any edit to the name, the password or the remember
 * toggle turns token login off. A success saves credentials for regular accounts and closes the
 * panel, and a failure shows a timed error tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Autofac;
using ND;
using RallaTor.Scripts.Core;
using RallaTor.Scripts.Core.Coder;
using RallaTor.Scripts.Data;
using RallaTor.Scripts.Location;
using RallaTor.Scripts.Model;
using RallaTor.Scripts.View;
using RallaTor.Scripts.ViewModel.InputAuthorization;
using PriviZo.Network;
using Task = ND3DPPTCommon.Task;
using Tomato;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaTor.Scripts.ViewModel
{
    public class LoginViewModel : AbstractViewModel
    {
        /// <summary>
        /// View whose widgets every handler reads and writes. The constructor guarantees it is not
        /// null.
        /// </summary>
        private readonly LoginView _loginView;

        /// <summary>
        /// Checks the format of the user name and password in OnLoginClick before any login starts.
        /// </summary>
        private readonly IInputViewer _inputViewer;


        /// <summary>
        /// Store of saved UserLoginData entries, keyed by UserKey (user name plus dropdown location
        /// index) and persisted through DeSerialize and Serialize.
        /// </summary>
        private readonly LoginPanelData _loginPanelData;

        /// <summary>
        /// Required. It runs after the panel has been destroyed on a successful login.
        /// </summary>
        private readonly Action<UserInfo> _loginSuccessCallback;

        /// <summary>
        /// May be null, because the failure handler invokes it with ?.Invoke.
        /// </summary>
        private readonly Action<string> _loginFailedCallback;

        /// <summary>
        /// Auto login can only fire when this is true.
        /// </summary>
        private readonly bool _isStartUp;

        /// <summary>
        /// Login service. Its success and failure events, not return values, complete a login.
        /// </summary>
        private readonly ILogin _login;

        /// <summary>
        /// Third-party login buttons. They are rebuilt whenever another location is selected.
        /// </summary>
        private TPLoginPanelModel _tpLoginPanelModel;
        
        /// <summary>
        /// Read afresh from the current location on each access. It is null when no location is
        /// current.
        /// </summary>
        OrganizationConfig Organization
        {
            get
            {
                var locationManager = DependencyInjection.Container.Resolve<LocationManager>();
                return locationManager.CurrLocation?.OrganizationConfig;
            }
        }

        /// <summary>
        /// 保存登录前用户输入的登录密码，防止验证出错回退时改变用户的输入
        /// </summary>
        private string _recoverEncryptPassword = string.Empty;


        /// <summary>
        /// Encodes the password before it is saved and decodes it when the form is refilled.
        /// </summary>
        private ICoder _coder;


        /// <summary>
        /// Error tip coroutine that is running, if any. It is stopped before a new one starts so
        /// two tips never fight over the panel, and stopped on close.
        /// </summary>
        private Task _showTipTask;

        /// <summary>
        /// Seconds an error tip stays visible.
        /// </summary>
        private float _errorTime = 4f;


        /// <summary>
        /// Throws ArgumentNullException when the view, the success callback, the container, ILogin,
        /// IInputViewer or LoginPanelData is missing. The failure callback and ICoder are not
        /// checked.
        /// </summary>
        public LoginViewModel(LoginView view, Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback,
            bool isStartUp)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            _loginView = view;

            if (loginSuccessCallback == null)
            {
                throw new ArgumentNullException("loginSuccessCallback");
            }

            _loginSuccessCallback = loginSuccessCallback;

            _loginFailedCallback = loginFailedCallback;

            var container = DependencyInjection.Container;


            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            _login = container.Resolve<ILogin>();
            if (_login == null)
            {
                throw new ArgumentNullException("_login");
            }

            var iinputViewer = container.Resolve<IInputViewer>();

            var iloginPanelData = container.Resolve<LoginPanelData>();

            if (iinputViewer == null)
            {
                throw new ArgumentNullException("iinputViewer");
            }


            if (iloginPanelData == null)
            {
                throw new ArgumentNullException("iloginPanelData");
            }


            _inputViewer = iinputViewer;

            _loginPanelData = iloginPanelData;

            _isStartUp = isStartUp;

            _coder = container.Resolve<ICoder>();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Must run before LoginDataInitialize, whose Pop reads the entries loaded here.
            _loginPanelData.DeSerialize();

            LoginDataInitialize();

            // Runs after the form and toggles have been restored, because it reads the restored
            // auto-login toggle.
            CheckAutoLogin();


            // Clears every listener on the shared login events, including any added elsewhere, so
            // that only this instance's handlers react to a login.
            _login.OnLoginSuccessEvent.RemoveAllListeners();
            _login.OnLoginFailedEvent.RemoveAllListeners();

            _login.OnLoginSuccessEvent.AddListener(LoginOnOnLoginSuccessEvent);
            _login.OnLoginFailedEvent.AddListener(LoginOnOnLoginFailedEvent);

            _tpLoginPanelModel = new TPLoginPanelModel(_loginView, _login);
            _tpLoginPanelModel.Initialize();
        }

        /// <summary>
        /// True only after SetLoginData loads an entry with a remembered password and a refresh
        /// token for a non-VOrg organization. StartLogin then sends the token instead of the
        /// password.
        /// </summary>
        private bool _useToken;

        /// <summary>
        /// Entry the form was last filled from. StartLogin reads its refresh token when _useToken
        /// is set.
        /// </summary>
        private UserLoginData _currUserLoginData;

        protected override void BindingViewModel()
        {
            // The null-conditional calls skip widgets that a given view lacks.
            _loginView.BtnClose?.onClick.AddListener(OnCloseClick);

            _loginView.BtnLogin?.onClick.AddListener(OnLoginClick);

            _loginView.BtnVLogin?.onClick.AddListener(OnVisitorLoginClick);


            _loginView.BtnRegisterRightNow?.onClick.AddListener(OnRegisterRightNow);

            _loginView.BtnForgetPassword?.onClick.AddListener(OnForgetPassword);
            // A second forget-password button sits in the error tip. ShowForWhile shows it only
            // for failures that carry a code.
            _loginView.BtnforgetPassword2?.onClick.AddListener(OnForgetPassword);

            _loginView.RememberPasswordToggle?.onValueChanged.AddListener(OnRemeberPasswordValueChanged);

            _loginView.AutoLoginToggle?.onValueChanged.AddListener(OnAutoLoginValueChanged);

            _loginView.BtnClearInput?.onClick.AddListener(OnClearInputClick);

            _loginView.UserNameInput?.onEndEdit.AddListener(OnUserNameInputEnd);
            _loginView.UserNameInput?.onValueChanged.AddListener(OnUserNameInputing);

            _loginView.PasswordInput?.onValueChanged.AddListener(OnPasswordInputing);


            _loginView.UserNameInput?.onSubmit.AddListener(OnUserNameSubmit);
            _loginView.PasswordInput?.onSubmit.AddListener(OnPasswordSubmit);


            _loginView.UserNameInput?.onPointerEnter.AddListener(ShowLoginNameTip);
            _loginView.UserNameInput?.onPointerExit.AddListener(HiddenLoginNameTip);
            _loginView.UserNameInput?.onPointerDown.AddListener(HiddenLoginNameTip);

            // The options are filled before the listener is attached.
            if (_loginView.DropdownLocationSelect != null)
            {
                InitLocationDropdown();
                _loginView.DropdownLocationSelect.onValueChanged.AddListener(OnLocationSelected);
            }

            if (_loginView.UserNameInput!=null)_loginView.UserNameInput.gameObject.AddComponent<InputFieldNavigator>();

            if (_loginView.PasswordInput!=null)_loginView.PasswordInput.gameObject.AddComponent<InputFieldNavigator>();
        }

        private void ShowLoginNameTip(PointerEventData arg0)
        {
            // The hover tip appears only while the field is not focused, so it does not cover
            // typing. Pointer exit or pointer down hides it.
            if (!_loginView.UserNameInput.isFocused)
            {
                TipsManager.ShowTips(LoginConst.LoginNameInputTip, _loginView.transform);
            }
        }

        private void HiddenLoginNameTip(PointerEventData arg0)
        {
            TipsManager.HiddenTips();
        }

        /// <summary>
        /// 检查自动登陆 
        /// </summary>
        private void CheckAutoLogin()
        {
            // Auto login needs both a startup panel and an auto-login toggle that SetLoginData
            // turned on.
            if (_loginView.AutoLoginToggle.isOn && _isStartUp)
            {
                OnLoginClick();
            }
        }

        /// <summary>
        /// 初始化上一次的登陆信息
        /// </summary>
        private void LoginDataInitialize()
        {
            // Takes the entry Pop returns without a key. Nothing is restored when the store has
            // none.
            _currUserLoginData = _loginPanelData.Pop();
            if (_currUserLoginData==null)
            {
                return;
            }
            
            // The location is restored even when the password was not remembered. The fields are
            // filled only when it was.
            DependencyInjection.Container.Resolve<LocationManager>().SetLocation(_currUserLoginData.location);
            if (_currUserLoginData.isRemeberPassword)
            {
                SetLoginData(_currUserLoginData);
            }

            if (_loginView.DropdownLocationSelect != null) _loginView.DropdownLocationSelect.value = _currUserLoginData.location;
            
        }

        /// <summary>
        /// Looks up the saved entry for the typed name at the selected location. It fills the form
        /// only when the entry's location matches the dropdown and its password was remembered.
        /// </summary>
        private void LoadLoginData(string username)
        {
            LoginPanelData.UserKey userKey = new LoginPanelData.UserKey();
            userKey.userName = username;
            userKey.location = _loginView.DropdownLocationSelect.value;
            
            UserLoginData data = _loginPanelData.Pop(userKey);
            

            if (data!=null && _loginView.DropdownLocationSelect!=null)
            {
                
                
                if (data.location == _loginView.DropdownLocationSelect.value)
                {
                    if (data.isRemeberPassword)
                    {
                        SetLoginData(data);
                    }
                }
            }
            
        }

        private void SetLoginData(UserLoginData userLoginData)
        {
            if (userLoginData == null)
            {
                return;
            }

            // The name is set first. If OnUserNameInputing is bound, the clearing it does to the
            // password and toggles happens before they are filled below.
            if (_loginView.UserNameInput != null) _loginView.UserNameInput.text = userLoginData.userName;
            if (_loginView.RememberPasswordToggle != null) _loginView.RememberPasswordToggle.isOn = userLoginData.isRemeberPassword;
            if (_loginView.AutoLoginToggle != null) _loginView.AutoLoginToggle.isOn = userLoginData.isAutoLogin;
            if (_loginView.PasswordInput != null) _loginView.PasswordInput.text = _coder.Decode(userLoginData.encryptPassword);

            // _useToken is decided last, after the password and toggle writes, whose handlers
            // reset it to false.
            _currUserLoginData = userLoginData;

            // Example: isRemeberPassword true, refreshToken non-empty and isVOrg false give a
            // token login. The same entry with isVOrg true falls back to the password.
            if (userLoginData.isRemeberPassword && !string.IsNullOrEmpty(userLoginData.refreshToken))
            {
                if (userLoginData.isVOrg)
                {
                    _useToken = false;
                }
                else
                {
                    _useToken = true;
                }
            }
            else
            {
                _useToken = false;
            }
        }


        /// <summary>
        /// End edit fires when the field loses focus or is submitted. A non-empty name then pulls
        /// that user's saved data.
        /// </summary>
        private void OnUserNameInputEnd(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                
                LoadLoginData(str);
            }
        }

        /// <summary>
        /// Any change to the name wipes the password and both toggles, so one user's saved
        /// credentials are never sent for another. The clear button shows only while text remains.
        /// </summary>
        private void OnUserNameInputing(string str)
        {
            if (_loginView.PasswordInput != null) _loginView.PasswordInput.text = String.Empty;
            if (_loginView.RememberPasswordToggle != null) _loginView.RememberPasswordToggle.isOn = false;
            if (_loginView.AutoLoginToggle != null) _loginView.AutoLoginToggle.isOn = false;
            _useToken = false;
            _loginView.BtnClearInput?.gameObject.SetActive(!string.IsNullOrEmpty(str));
        }

        private void OnUserNameSubmit()
        {
            // Enter in the name field moves focus to the password field.
            EventSystem.current.SetSelectedGameObject(_loginView.PasswordInput.gameObject);
        }

        private void OnPasswordInputing(string arg0)
        {
            // A typed password replaces any saved token, so StartLogin will send the password.
            _useToken = false;
        }

        private void OnPasswordSubmit()
        {
            OnLoginClick();
        }

        /// <summary>
        /// Removes the saved entry for the current name and location from the store, then empties
        /// both fields and hides the clear button.
        /// </summary>
        private void OnClearInputClick()
        {
            if (_loginView.UserNameInput != null)
            {
                LoginPanelData.UserKey key = new LoginPanelData.UserKey();
                key.userName = _loginView.UserNameInput.text;
                key.location = _loginView.DropdownLocationSelect.value;
                
                _loginPanelData.DeleteLoginData(key);
                _loginView.UserNameInput.text = string.Empty;
            }

            if (_loginView.PasswordInput != null) _loginView.PasswordInput.text = string.Empty;

            if (_loginView.BtnClearInput != null) _loginView.BtnClearInput.gameObject.SetActive(false);
        }

        /// <summary>
        /// Stops any error tip and destroys the panel's GameObject. The success path and the
        /// visitor fallback also end here.
        /// </summary>
        private void OnCloseClick()
        {
            if (_showTipTask != null)
            {
                _showTipTask.Stop();
                _showTipTask = null;
            }

            if (_loginView != null)
            {
                UnityEngine.Object.Destroy( _loginView.gameObject);
            }
        }

        private void OnLoginClick()
        {
            if (_loginView.UserNameInput != null && _loginView.PasswordInput != null)
            {
                InputError inputErrorCode = _inputViewer.IsUserNameInputFormatMatch(_loginView.UserNameInput.text);
                InputError inputErrorCode2 = _inputViewer.IsPasswordInputFormatMatch(_loginView.PasswordInput.text);

                // If either check returns InputError.Null, a tip with a null error code is shown
                // for _errorTime seconds and no login starts.
                if (inputErrorCode == InputError.Null || inputErrorCode2 == InputError.Null)
                {
                    if (_showTipTask != null) _showTipTask.Stop();
                    _showTipTask = Task.CreateTask(ShowForWhile(_errorTime, null), true);
                    return;
                }
            }

            // Keeps the typed password so that the success handler saves what was actually
            // submitted.
            _recoverEncryptPassword = _loginView.PasswordInput.text;
            StartLogin();
        }

        /// <summary>
        /// 游客登陆
        /// </summary>
        private void OnVisitorLoginClick()
        {
            // A visitor login starts only with a UcThirdPartyLogin that already has a visitor
            // account. Otherwise the panel simply closes.
            if (_login is UcThirdPartyLogin)
            {
                if ((_login as UcThirdPartyLogin).HasVisitorAccount)
                {
                    _login.VisitorLogin();
                    return;
                }
            }
            
            OnCloseClick();
            
        }
       

        private void OnRegisterRightNow()
        {
            var locationManager = DependencyInjection.Container.Resolve<LocationManager>();

            // Opens the registration page of the current location. Without a URL, TipPanel flashes
            // for one second instead.
            if (locationManager.CurrLocation!=null && !string.IsNullOrEmpty(locationManager.CurrLocation.RegisterWebURL))
            {
                Application.OpenURL(locationManager.CurrLocation.RegisterWebURL);
            }
            else
            {
                Task.CreateTask(WaitForWhile(),true);
            }
            
        }

        private void OnForgetPassword()
        {
            var locationManager = DependencyInjection.Container.Resolve<LocationManager>();

            // Same rule as registration, using the forget-password URL.
            if (locationManager.CurrLocation!=null && !string.IsNullOrEmpty(locationManager.CurrLocation.ForgetPasswordWebURL))
            {
                Application.OpenURL(locationManager.CurrLocation.ForgetPasswordWebURL);
            }
            else
            {
                Task.CreateTask(WaitForWhile(), true);
            }
        }

        private void OnRemeberPasswordValueChanged(bool isOn)
        {
            
            // Turning remember off also turns auto login off, keeping the rule that auto login
            // implies a remembered password.
            if (!isOn)
            {
                if (_loginView.AutoLoginToggle != null) _loginView.AutoLoginToggle.isOn = false;
            }

            // A change to the remember toggle invalidates the saved token choice.
            _useToken = false;
        }

        private void OnAutoLoginValueChanged(bool isOn)
        {
            // Turning auto login on forces remember on, which is the other half of the same rule.
            if (isOn)
            {
                if (_loginView.RememberPasswordToggle != null) _loginView.RememberPasswordToggle.isOn = true;
            }
        }

        private void OnLocationSelected(int value)
        {
            var locationManager = DependencyInjection.Container.Resolve<LocationManager>();

            // Ignores a reselection of the current location. Example: with three locations, value
            // 2 returns early when the current location is Locations[2]. An index past the list
            // skips this check.
            if (locationManager.LocationList.Locations.Count > value && locationManager.CurrLocation == locationManager.LocationList.Locations[value])
            {
                return;
            }


            // Switching location clears the form, because saved entries are keyed per location. It
            // then rebuilds the third-party buttons for the new location.
            locationManager.SetLocation(value);
            if (_loginView.AutoLoginToggle != null) _loginView.AutoLoginToggle.isOn = false;
            if (_loginView.RememberPasswordToggle != null) _loginView.RememberPasswordToggle.isOn = false;
            if (_loginView.UserNameInput != null) _loginView.UserNameInput.text = string.Empty;
            if (_loginView.PasswordInput != null) _loginView.PasswordInput.text = string.Empty;
           
            _tpLoginPanelModel?.CreateButtons();
        }

        private void InitLocationDropdown()
        {
            var locationManager = DependencyInjection.Container.Resolve<LocationManager>();

            if (locationManager.LocationList != null && locationManager.LocationList.Locations != null)
            {
                var options = new List<Dropdown.OptionData>();
                // Widest option title, measured in pixels for Arial at size 14.
                int maxLen = 0;
                for (int i = 0; i < locationManager.LocationList.Locations.Count; i++)
                {
                    var text = locationManager.LocationList.Locations[i].Title;

                    //计算文字长度
                    var nameLen = GetFontlen(text,14);
                    if (nameLen > maxLen)
                    {
                        maxLen = nameLen;
                    }

                    Dropdown.OptionData optionData = new Dropdown.OptionData(text);
                    options.Add(optionData);
                }
                
                
                _loginView.DropdownLocationSelect.ClearOptions();
                if (_loginView.DropdownLocationSelect != null)
                {
                    _loginView.DropdownLocationSelect.AddOptions(options);
                    
                }
                
                //重新修正尺寸
                maxLen = Mathf.Min(maxLen, 500);

                 _loginView.DropdownLocationSelect.GetComponent<RectTransform>().sizeDelta = new Vector2(maxLen+40,30);
                
            }
        }

        /// <summary>
        /// Sums each character's advance after requesting the glyphs into the font texture, so the
        /// result is an estimate of the rendered width in pixels. Each call creates a new OS font.
        /// </summary>
        public static int GetFontlen(string str, int size, string fontStr = "Arial")
        {
            int len = 0;
            Font ArialFont = Font.CreateDynamicFontFromOSFont(fontStr, size);
            ArialFont.RequestCharactersInTexture(str);
            for (int i = 0; i < str.Length; i++)
            {
                CharacterInfo character;
                ArialFont.GetCharacterInfo(str[i], out character);
                len += character.advance;
            }

            return len;
        }

        /// <summary>
        /// 开始登陆
        /// </summary>
        private void StartLogin()
        {
            // Nothing happens if either field is missing or empty. The result arrives through the
            // login events.
            if (_loginView.UserNameInput != null && _loginView.PasswordInput != null)
            {
                if (!string.IsNullOrEmpty(_loginView.UserNameInput.text) 
                    && !string.IsNullOrEmpty(_loginView.PasswordInput.text))
                {
                     var username = _loginView.UserNameInput.text;
                    if (_useToken)
                    {
                        
                        // Token path: the refresh token comes from the entry that SetLoginData
                        // loaded, not from the form.
                        _login.RefreshLogin(username, _currUserLoginData.refreshToken);
                        
                    }
                    else
                    {
                        // Password path: sends the organization of the currently selected
                        // location.
                        _login.Login(username, _loginView.PasswordInput.text, Organization);
                    }
                }
            }
        }

        #region 保存登陆信息

        /// <summary>
        /// 取出登陆信息
        /// </summary>
        private void LoginDataProcessor()
        {
            // Restamps the entry that Pop returns with the selected location and saves the store.
            // It returns early when there is no entry.
            var data = _loginPanelData.Pop();
            if (data == null)
            {
                return;
            }

            data.location = _loginView.DropdownLocationSelect.value;

            _loginPanelData.Serialize();
        }

        /// <summary>
        /// 处理登陆信息
        /// 缓存继续管理
        /// </summary>
        private void LoginDataProcessor(UserInfo userInfo, string encryptPassword)
        {
            if (userInfo == null)
            {
                return;
            }

            UserLoginData data = new UserLoginData()
            {
                userName = userInfo.UserName,
                encryptPassword = _loginView.RememberPasswordToggle.isOn ? _coder.Encode(encryptPassword) : string.Empty,
                refreshToken = _loginView.RememberPasswordToggle.isOn ? userInfo.LoginData?.refresh_token : string.Empty,
                org = _loginView.RememberPasswordToggle.isOn ? Organization.org_name : string.Empty,
                isVOrg = Organization.isVOrg,
                location = _loginView.DropdownLocationSelect.value,
                isRemeberPassword = _loginView.RememberPasswordToggle.isOn,
                isAutoLogin = _loginView.AutoLoginToggle.isOn
            };


            // Keyed by name plus location, so the same name at two locations keeps two separate
            // entries.
            LoginPanelData.UserKey key = new LoginPanelData.UserKey();
            key.userName = data.userName;
            key.location = data.location;
            
            _loginPanelData.Push(key, data);
            
            

            // Writes the store after the push, so the next startup sees this login.
            _loginPanelData.Serialize();
        }

        #endregion
        
        
        
        #region 处理登陆状态变化

        /// <summary>
        /// Shows TipPanel for one second. It is used when a registration or forget-password URL is
        /// missing.
        /// </summary>
        IEnumerator WaitForWhile()
        {
            _loginView?.TipPanel?.SetActive(true);
            yield return new WaitForSeconds(1f);
            
            if (_loginView != null)
            {
                _loginView?.TipPanel?.SetActive(false);
            }
        }

        IEnumerator ShowForWhile(float times ,string error)
        {
            // Shows nothing if any widget the tip needs is absent.
            if (_loginView == null
                || _loginView.ErrorTipText == null
                || _loginView.BtnforgetPassword2 == null
                || _loginView.ErrorTipPanel_InputError == null)
            {
                yield break;
            }

            // The error code is mapped to display text by LoginConst. Format errors from
            // OnLoginClick pass null.
            string errorText = LoginConst.GetErrorText(error);
            
            _loginView.ErrorTipText.text = errorText;
            
            // The extra forget-password button appears only for failures reported with a code.
            if (error != null)
            {
                _loginView.BtnforgetPassword2.gameObject.SetActive(true);
            }
            else
            {
                _loginView.BtnforgetPassword2.gameObject.SetActive(false);
            }
            
            _loginView?.ErrorTipPanel_InputError?.SetActive(true);
            // Hides the tip after the given number of seconds unless _showTipTask is stopped
            // first.
            yield return new WaitForSeconds(times);
            
            _loginView?.ErrorTipPanel_InputError?.SetActive(false);
        }

        /// <summary>
        /// Replaces any running tip with one for the failure code, then notifies the failure
        /// callback.
        /// </summary>
        private void LoginOnOnLoginFailedEvent(string code)
        {
            if (_showTipTask != null) _showTipTask.Stop();
            _showTipTask = Task.CreateTask(ShowForWhile(_errorTime, code), true);


            _loginFailedCallback?.Invoke(code);
        }

        private void LoginOnOnLoginSuccessEvent(UserInfo info)
        {

            // Credentials are saved only for regular accounts, never for third-party or visitor
            // logins.
            if (!info.IsThridParty && !info.IsVisitor)
            {
                LoginDataProcessor(info, _recoverEncryptPassword);
            }
            
            // The panel is destroyed before the success callback runs.
            OnCloseClick();
            
            _loginSuccessCallback?.Invoke(info);
        }

        #endregion
    }
}
