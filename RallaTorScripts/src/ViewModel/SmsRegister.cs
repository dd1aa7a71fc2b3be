using System;
using Autofac;
using RallaTor.Scripts.Core;
using RallaTor.Scripts.Data;
using RallaTor.Scripts.Location;
using RallaTor.Scripts.Model;
using RallaTor.Scripts.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaTor.Scripts.ViewModel
{
    [Serializable]
    class TPJsonData
    {
        public string MessageName = string.Empty;
    }
    
    /// <summary>
    /// View model for the SMS sign-up panel; closing it returns the app to its previous state.
    /// </summary>
    public class SmsRegisterViewModel:AbstractViewModel
    {
        private SmsRegisterView _registerView;
        
        public SmsRegisterViewModel(SmsRegisterView view)
        {
            if (view == null ) throw new ArgumentNullException("view");
            
            _registerView = view;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void BindingViewModel()
        {
            _registerView.BtnClose?.onClick.AddListener(OnCloseClick);
            
        }
        
        private void OnCloseClick()
        {
            ReturnToCallPanel();
            // DestroyImmediate removes the view in the same frame, before the state change takes
            // effect.
            UnityEngine.Object.DestroyImmediate(_registerView.gameObject);
        }

        /// <summary>
        /// 返回跳转到call panel 的前一个状态
        /// </summary>
        private void ReturnToCallPanel()
        {
            Core.State.IContext context = DependencyInjection.Container.Resolve<Core.State.IContext>();
            context.PreviousState();
        }
        
        
    }
  
   
    
    /// <summary>
    /// Collects and checks SMS sign-up fields from the view and sends the request through the
    /// network base class.
    /// </summary>
    public class SmsRegister:PriviZo.Network.Login.SmsRegisterRequest
    {

        private PriviZo.Network.Login.Data.SmsRegisterRequestData _currRegisterData;
        private SmsRegisterView _registerView;
        
        public delegate  bool CustomCheckInfoDelegate();

        /// <summary>
        /// Optional extra check run only after all built-in checks pass; its result decides whether
        /// registration goes ahead.
        /// </summary>
        public CustomCheckInfoDelegate CustomCheckInfo;


        public OrganizationConfig _org;

        /// <summary>
        /// Told when the mobile is registered, or with the error message when the registration failed.
        /// </summary>
        public Action RegisterSuccessCallback;
        public Action<string> RegisterFailedCallback;

        public SmsRegister( SmsRegisterView registerView)
        {
            _registerView = registerView;
            
        }

        /// <summary>
        /// When _org is not assigned, the organisation is treated as non-VOrg.
        /// </summary>
        public void Initialize( )
        {
            
            BindingViewModel();
            
            _isVOrg = _org != null && _org.isVOrg;
            
            if (_isVOrg)
            {
                _vOrgId = _org.org_id;
            }

            CreateData();
        }

       
        protected  void BindingViewModel()
        {
            _registerView.BtnRegister?.onClick.AddListener(OnRegister);
        }
        
        private void OnRegister()
        {
            if (CheckInfo())
            {
                CreateData();
                Register(false);

            }
        }

        /// <summary>
        /// Fields are checked in order and the first failure is logged and stops the check; the
        /// password and its confirmation must match exactly.
        /// </summary>
        protected virtual bool  CheckInfo()
        {
            if (string.IsNullOrEmpty(_registerView.InputFieldMobileNum.text))
            {
                Debug.LogError("手机号码为空");
                return false;
            }
            
            if (string.IsNullOrEmpty(_registerView.InputFieldSmsCode.text))
            {
                Debug.LogError("短信验证码为空");
                return false;
            }
            
            if (string.IsNullOrEmpty(_registerView.InputPassword.text))
            {
                Debug.LogError("密码为空");
                return false;
            }
            
            if (string.IsNullOrEmpty(_registerView.InputConfirmPassword.text))
            {
                Debug.LogError("确认密码为空");
                return false;
            }
            
            if (_registerView.InputPassword.text != _registerView.InputConfirmPassword.text)
            {
                Debug.LogError("两次密码不一致");
                return false;
            }

        

            if (CustomCheckInfo != null)
            {
                return CustomCheckInfo();
            }
            
            return true;
        }
        
        

        /// <summary>
        /// Reuses one request object and overwrites its fields on each call. The password is
        /// encrypted before being stored in the request.
        /// </summary>
        private void CreateData()
        {
            if (_currRegisterData == null)
            {
                _smsRegisterRequestData = _currRegisterData = new PriviZo.Network.Login.Data.SmsRegisterRequestData();
            }


            _currRegisterData.mobile = _registerView.InputFieldMobileNum.text;
            _currRegisterData.mobile_code = _registerView.InputFieldSmsCode.text;
            
            _currRegisterData.password = PriviZo.Network.Login.LoginTool.EncryptPassword(_registerView.InputPassword.text);


            // An organisation name is sent only for non-VOrg organisations; VOrg uses the id set
            // in Initialize instead.
            if (_org!=null && !_org.isVOrg)
            {
                _currRegisterData.org_name = _org.org_name;
            }
            
        }

        public override void OnSessionCallBack(PriviZo.Network.Login.Data.SessionIDData data)
        {
            base.OnSessionCallBack(data);
            Debug.Log("OnSessionCallBack");
        }

        public override void OnSessionRequestError(BestHTTP.HTTPRequest req, params object[] args)
        {
            base.OnSessionRequestError(req, args);
            Debug.LogError("OnSessionRequestError");
        }

        public override void OnIdentifyCodeRequestError(BestHTTP.HTTPRequest req, params object[] args)
        {
            base.OnIdentifyCodeRequestError(req, args);
            Debug.LogError("OnIdentifyCodeRequestError");
        }
        


        protected override void OnSmsRegisterCallback(BestHTTP.HTTPRequest request, object[] args)
        {
            string str = request.Response.DataAsText;

            Debug.Log(str);
            RegisterSuccessCallback?.Invoke();
            
            // The view is destroyed on success; on error it stays open so the user can retry.
            UnityEngine.Object.Destroy(_registerView.gameObject);
        }

        protected override void OnSmsRegisterError(BestHTTP.HTTPRequest request, object[] arg1)
        {
            string str = request?.Response?.DataAsText;

            Debug.LogError(str);
            if (request?.Response == null)
            {
                RegisterFailedCallback?.Invoke("网络异常");
                return;
            }
            var errorData = PriviZo.Network.Json.JsonConvert.ToObject<PriviZo.Network.ErrorData>(str);
            RegisterFailedCallback?.Invoke(errorData != null && errorData.Valid() ? LoginConst.GetErrorText(errorData.code) : request.Response.Message);
        }

        private void OpenSuccessPanel()
        {
            
        }

    }
    
    
    /// <summary>
    /// Sends e-mail sign-up requests and shows the identify-code panel when the session requires a
    /// code.
    /// </summary>
    public class EmailRegister:PriviZo.Network.Login.EmailRegisterRequest
    {
        private EmailRegisterView _registerView;

        private bool _needIdentityCode;
        private bool _identifyCodeCorrect;
        public OrganizationConfig _org;

        public EmailRegister(EmailRegisterView registerView)
        {
            _registerView = registerView;
            // Initializes from the constructor, so the view's fields must already exist at
            // construction time.
            Initialize();
        }
        
        
        public  void Initialize( )
        {
            BindingViewModel();
            CreateData();
        }

        protected  void BindingViewModel()
        {
            _registerView?.BtnIdentifyCode?.onClick.AddListener(OnRefreshIdentifyCode);
            _registerView?.BtnRegister?.onClick.AddListener(OnRegister);
        }


        private void OnRegister()
        {
            CreateData();
            Register();
        }
        
        private void CreateData()
        {
            if (_emailRegisterRequestData==null)
            {
                _emailRegisterRequestData = new PriviZo.Network.Login.Data.EmailRegisterRequestData();
            }

            var email = _registerView?.InputFieldEmail.text;
            // The password is encrypted before being placed in the request.
            var password = PriviZo.Network.Login.LoginTool.EncryptPassword(_registerView?.InputPassword.text);
            _emailRegisterRequestData.email = email;
            _emailRegisterRequestData.password = password;

        }

        private void OnRefreshIdentifyCode()
        {
            // Starts a registration session; the response decides in OnSessionCallBack whether an
            // identify code is needed.
            GetSession(PriviZo.Network.Login.SessionRequest.SessionType.REGISTER);
        }
        
        
        protected override void OnEmailRegisterCallback(BestHTTP.HTTPRequest request, object[] args)
        {
            Debug.Log("## EmailRegister success");
        }
        
        protected override void OnEmailRegisterError(BestHTTP.HTTPRequest request, object[] arg1)
        {
            if (request != null && request.Response != null)
            {
                var reason = PriviZo.Network.Json.JsonConvert.ToObject<PriviZo.Network.ErrorData>(request.Response.DataAsText);
                Debug.LogError(reason != null && reason.Valid() ? LoginConst.GetErrorText(reason.code) : request.Response.Message);
            }
            else
            {
                Debug.LogError("## EmailRegister response is null");
            }
            
        }

        public override void OnSessionCallBack(PriviZo.Network.Login.Data.SessionIDData data)
        {
            base.OnSessionCallBack(data);

            // A session that is not normal requires an identify code, so the code is marked
            // unverified and its input panel is shown.
            if ((!data.is_normal))
            {
                _needIdentityCode = true;

                _identifyCodeCorrect = false;
                _registerView?.InputIdentifyPanel?.gameObject.SetActive(true);
            }
            
        }

        public override void OnIdentifyCodeTexCallBack(Texture2D tex)
        {
            base.OnIdentifyCodeValidCallBack(tex);
            
            Debug.LogError("OnIdentifyCodeTexCallBack");
            
            // The code image is shown on the refresh button itself, so clicking the image fetches
            // a new code.
            _registerView.BtnIdentifyCode.GetComponent<RawImage>().texture = tex;
        }

        public override void OnIdentifyCodeValidCallBack(bool status)
        {
            base.OnIdentifyCodeValidCallBack(status);

            // Only a positive result marks the code correct; a failed check leaves the previous
            // state unchanged.
            if (status)
            {
                
                _identifyCodeCorrect = true;
                
            }
            
        }

        public override void OnSessionRequestError(BestHTTP.HTTPRequest req, params object[] args)
        {
            
            base.OnSessionRequestError(req, args);
            Debug.LogError("OnSessionRequestError");
        }

        public override void OnIdentifyCodeRequestError(BestHTTP.HTTPRequest req, params object[] args)
        {
            base.OnIdentifyCodeRequestError(req, args);
            Debug.LogError("OnIdentifyCodeRequestError");
        }

        public override void OnIdentifyCodeValidRequestError(BestHTTP.HTTPRequest req, params object[] args)
        {
            base.OnIdentifyCodeValidRequestError(req, args);
            Debug.LogError("OnIdentifyCodeValidRequestError");
        }
    }

}
