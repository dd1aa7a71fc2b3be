/*
 * Drives the SMS step of registration by wiring the view's send and image-code buttons and filling
 * the country dropdown from the current location's country codes. On send, it copies the chosen
 * code, the phone number and, when required, the typed image code into the inherited request data.
 * Server replies come back through the overridden callbacks. Success starts a countdown on the
 * send button and raises SmsSendSuccessCallback, while failure resolves a message and raises
 * SmsSendFailedCallback. A session reply that is not normal shows the image-code input and makes
 * later sends carry that code.
 */
namespace RallaTor.Scripts.ViewModel
{
    using Autofac;
    using BestHTTP;
    using Location;
    using PriviZo.Network;
    using PriviZo.Network.Login;
    using PriviZo.Network.Login.Data;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using View;

    public class RegisterSmsSend : SmsRequest
    {
        private SmsRegisterView _registerView;

        /// <summary>
        /// Set when a session reply has is_normal false; nothing here clears it, so every send
        /// after that also carries the image code.
        /// </summary>
        private bool _needIdentityCode;

        /// <summary>
        /// Told when the server has sent the code, or with the error message when the send failed.
        /// </summary>
        public System.Action SmsSendSuccessCallback;
        /// <summary>
        /// Receives the mapped server error text, the HTTP response message, or a fixed
        /// network-error text when no response arrived.
        /// </summary>
        public System.Action<string> SmsSendFailedCallback;

        public RegisterSmsSend(SmsRegisterView registerView, bool needSession = false)
        {
            this._registerView = registerView;
            _smsRequestData = new SmsesRequestData(string.Empty, "0");
        }

        /// <summary>
        /// Call once before the view is used, because it adds the button listeners and a second
        /// call would register each handler again. It copies the registering organization's isVOrg
        /// flag, and its org_id only when that flag is set.
        /// </summary>
        public void Initialize()
        {
            BindingViewModel();
            var manager = DependencyInjection.Container.Resolve<LocationManager>();

            var org = manager.CurrLocation.RegisterOrganization;
            _isVOrg = org.isVOrg;
            if (_isVOrg)
            {
                _vOrgId = org.org_id;
            }

            //// load country code
            InitCountryCode();
        }

        protected void BindingViewModel()
        {
            this._registerView?.BtnSendSms?.onClick.AddListener(OnSendSms);
            this._registerView?.BtnIdentifyCode?.onClick.AddListener(OnRefreshIdentifyCode);
        }

        private void InitCountryCode()
        {
            var manager = DependencyInjection.Container.Resolve<LocationManager>();
            if (this._registerView != null && _registerView.DropdownCountryCode != null && manager.CurrLocation.CountryCodesConfig != null)
            {
                var countryCodes = manager.CurrLocation.CountryCodesConfig.CountryCodes;
                if (countryCodes != null)
                {
                    var options = new System.Collections.Generic.List<Dropdown.OptionData>();
                    // Options are added in the same order as CountryCodes, so the dropdown's
                    // selected index can index that list directly in OnSendSms.
                    for (var i = 0; i < countryCodes.Count; ++i)
                    {
                        var optionData = new Dropdown.OptionData(countryCodes[i].CountryText);
                        options.Add(optionData);
                    }

                    _registerView.DropdownCountryCode.ClearOptions();
                    _registerView.DropdownCountryCode.AddOptions(options);
                }
            }
        }

        private void OnSendSms()
        {
            var manager = DependencyInjection.Container.Resolve<LocationManager>();
            if (this._registerView != null && this._registerView.DropdownCountryCode != null
                    && this._registerView.InputFieldMobileNum != null
                    && manager.CurrLocation.CountryCodesConfig != null)
            {
                // get country code
                if (manager.CurrLocation.CountryCodesConfig.CountryCodes.Count > _registerView.DropdownCountryCode.value)
                {
                    _smsRequestData.country_code = manager.CurrLocation.CountryCodesConfig.CountryCodes[_registerView.DropdownCountryCode.value].CountryCode;
                }

                _smsRequestData.mobile = this._registerView.InputFieldMobileNum.text;
            }

            if (_needIdentityCode)
            {
                // 如果需要图形验证码确保用户已经输入验证码
                _smsRequestData.identify_code = _registerView?.InputIdentifyCode.text;

                //需要把验证码放到网络层
                SetIdentifyCode(_registerView?.InputIdentifyCode.text);
            }

            SendSms(SessionRequest.SessionType.SendSms);
        }

        private void OnRefreshIdentifyCode()
        {
            // Clears the stored image code so an old answer is not sent with the new session
            // requested next.
            _smsRequestData.identify_code = string.Empty;

            GetSession(SessionRequest.SessionType.SendSms);
        }

        protected override void OnSendSmsCallback(HTTPRequest request, object[] args)
        {
            Debug.Log("## SendSms success");
            // The countdown runs as its own task so this callback returns at once, and the success
            // event fires right after it starts.
            var countdown = NetworkTask.CreateTask(this.Timer(), true);
            countdown.Start();
            SmsSendSuccessCallback?.Invoke();
        }

        private IEnumerator Timer()
        {
            if (this._registerView != null && this._registerView.BtnSendSms != null && this._registerView.TextBtnSendSms != null)
            {
                // Counts from 60 down to 0 inclusive, so the label shows 61 values with a
                // one-second real-time wait after each, about 61 seconds before the button is
                // enabled again. The real-time wait keeps counting when Time.timeScale is zero.
                var time = 60;

                this._registerView.BtnSendSms.interactable = false;
                do
                {
                    this._registerView.TextBtnSendSms.text = string.Format(LoginConst.SmsTimer, time);
                    time--;
                    yield return new WaitForSecondsRealtime(1);
                }
                while (time >= 0);

                this._registerView.BtnSendSms.interactable = true;
                this._registerView.TextBtnSendSms.text = LoginConst.SmsSender;
            }
        }

        protected override void OnSendSmsError(HTTPRequest request, object[] arg1)
        {
            if (request != null && request.Response != null)
            {
                var errorData = PriviZo.Network.Json.JsonConvert.ToObject<ErrorData>(request.Response.DataAsText);
                // Uses the localized text for a parsed server error code that passes Valid();
                // otherwise falls back to the HTTP response's own message.
                string message = errorData != null && errorData.Valid() ? LoginConst.GetErrorText(errorData.code) : request.Response.Message;
                Debug.LogError(message);
                SmsSendFailedCallback?.Invoke(message);
            }
            else
            {
                Debug.LogError("## SendSms response is null");
                SmsSendFailedCallback?.Invoke("网络异常");
            }
        }

        public override void OnSessionCallBack(SessionIDData data)
        {
            base.OnSessionCallBack(data);
            //// 需要图形验证码
            if (!data.is_normal)
            {
                //// need show identify code image
                this._needIdentityCode = true;
                this._registerView?.InputIdentifyPanel?.gameObject.SetActive(true);
            }
        }

        public override void OnIdentifyCodeTexCallBack(Texture2D tex)
        {
            base.OnIdentifyCodeValidCallBack(tex);
            // Puts the received image-code texture on the refresh button's RawImage, so tapping
            // the picture requests a new one.
            this._registerView.BtnIdentifyCode.GetComponent<RawImage>().texture = tex;
        }

        public override void OnSessionRequestError(HTTPRequest req, params object[] args)
        {
            base.OnSessionRequestError(req, args);
        }

        public override void OnIdentifyCodeRequestError(HTTPRequest req, params object[] args)
        {
            base.OnIdentifyCodeRequestError(req, args);
        }
    }
}
