/*
 * Exposes the login plugin's public entry points: token login, account and password login through
 * an instantiated panel, SMS registration, logout and UC host settings. The first constructor call
 * in a process runs DependencyInjection.Init. Every constructor then runs Initialize, which loads
 * the login config, starts location and puts fresh persistence decorators into the container.
 * Instance methods resolve their collaborators (ITokenLogin, IContext, LoginPanelData) from that
 * shared container. The static ShowRegisterPanel resolves IContext too, so it relies on a RallaTor
 * having been constructed first. Showing a panel loads its prefab from Resources and pushes a
 * LoginState or SmsRegisterState onto the resolved IContext.
 */
namespace ND
{
    using System;
    using Autofac;
    using JetBrains.Annotations;
    using global::RallaTor.Scripts.Core.Persistence;
    using global::RallaTor.Scripts.Core.State;
    using global::RallaTor.Scripts.Data;
    using global::RallaTor.Scripts.Location;
    using global::RallaTor.Scripts.Model;
    using global::RallaTor.Scripts.Settings;
    using global::RallaTor.Scripts.State;
    using global::RallaTor.Scripts.View;
    using UnityEngine;


    [Register]
    public class RallaTor
    {
        #region Field
        /// <summary>
        /// Resources path of the login panel prefab, read only when ShowLoginPanel first loads the
        /// prefab for this instance.
        /// </summary>
        [NotNull]
        private string _filePath;
        /// <summary>
        /// 自定义资源路径
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>
        /// Set by TokenLogin and TokenClone to the resolved ITokenLogin whose events they rewire.
        /// </summary>
        private ITokenLogin _tokenLogin;

        /// <summary>
        /// 登陆面板
        /// </summary>
        private GameObject _loginPrefab;

        /// <summary>
        /// Static so the container is built once per process, however many RallaTor instances
        /// exist; later constructors reuse it.
        /// </summary>
        private static bool _isLoginInitialized = false;
        /// <summary>
        /// Shared by all instances, so once the SMS register prefab loads it is kept for the rest
        /// of the process; a failed load leaves it null and the next call tries again.
        /// </summary>
        private static GameObject _registerPrefab;

        /// <summary>
        /// Remembered by ShowLoginPanel so the parameterless ShowLoginPanel can reopen the panel
        /// with the last callbacks supplied; both stay null until a Login call.
        /// </summary>
        private Action<UserInfo> _loginSuccessCallback;
        private Action<string> _loginFailedCallback;
        private static string _registerPrefabPath = "RallaTorPlugin/SmsRegisterPanel";
        #endregion
        /// <summary>
        /// The default path is handed to Resources.Load as it stands, relative to a Resources folder.
        /// </summary>
        public RallaTor() : this("RallaTorPlugin/Loginpanel")
        {

        }


        /// <summary>
        /// True until this instance first instantiates its login panel, and passed to LoginState to
        /// mark that first showing.
        /// </summary>
        private bool _isStartup = true;
        /// <summary>
        /// The one panel this RallaTor creates; later showings reactivate it instead of
        /// instantiating it again.
        /// </summary>
        GameObject _loginGameObject = null;
        public RallaTor([NotNull] string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");
            this._filePath = filePath;
            // Container setup must come before Initialize, because Initialize resolves
            // ConfigManager and LocationManager from it.
            if (!_isLoginInitialized)
            {
                _isLoginInitialized = true;
                DependencyInjection.Init();

            }

            Initialize();
        }

        /// <summary>
        /// 使用token方式登陆 
        /// </summary>
        /// <param name="token"></param>
        /// <param name="loginSuccessCallback"></param>
        /// <param name="loginFailedCallback"></param>
        public void TokenLogin([NotNull] string token, Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback)
        {
            if (token == null)
                throw new ArgumentNullException("token");
            // Resolved on every call rather than cached, so the ITokenLogin the container
            // currently holds is the one used.
            _tokenLogin = DependencyInjection.Container.Resolve<ITokenLogin>();



            // Listeners are cleared first so that, if the container hands back the same
            // ITokenLogin, callbacks from an earlier TokenLogin or TokenClone do not fire again
            // alongside the new ones.
            _tokenLogin.OnLoginSuccessEvent.RemoveAllListeners();
            _tokenLogin.OnLoginFailedEvent.RemoveAllListeners();
            // The wrappers let either callback be null; a missing one simply drops that outcome.
            _tokenLogin.OnLoginSuccessEvent.AddListener((info) =>
            {
                if (loginSuccessCallback != null)
                    loginSuccessCallback(info);
            });
            _tokenLogin.OnLoginFailedEvent.AddListener((message) =>
            {
                if (loginFailedCallback != null)
                    loginFailedCallback(message);
            });

            // Listeners are attached before this call so that a result raised during the call is
            // not missed.
            _tokenLogin.TokenLogin(token);

        }
        /// <summary>
        /// 使用token方式登陆
        /// </summary>
        /// <param name="token"></param>
        /// <param name="loginSuccessCallback"></param>
        /// <param name="loginFailedCallback"></param>
        public void TokenClone([NotNull] string token, Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback)
        {
            if (token == null)
                throw new ArgumentNullException("token");
            _tokenLogin = DependencyInjection.Container.Resolve<ITokenLogin>();



            // Same listener reset as in TokenLogin; both methods share the _tokenLogin field and
            // its events.
            _tokenLogin.OnLoginSuccessEvent.RemoveAllListeners();
            _tokenLogin.OnLoginFailedEvent.RemoveAllListeners();
            _tokenLogin.OnLoginSuccessEvent.AddListener((info) =>
            {
                if (loginSuccessCallback != null)
                    loginSuccessCallback(info);
            });
            _tokenLogin.OnLoginFailedEvent.AddListener((message) =>
            {
                if (loginFailedCallback != null)
                    loginFailedCallback(message);
            });

            // Differs from TokenLogin only here, calling TokenClone with the "GET" argument.
            _tokenLogin.TokenClone(token, "GET");

        }


        /// <summary>
        /// (账户密码)登陆
        /// </summary>
        /// <param name="loginSuccessCallback"></param>
        /// <param name="loginFailedCallback"></param>
        public GameObject Login([NotNull] Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback = null)
        {
            // Stores the callbacks and shows the panel. Returns null if the prefab at FilePath
            // cannot be loaded and no panel was created earlier.
            return ShowLoginPanel(loginSuccessCallback, loginFailedCallback);
        }

        /// <summary>
        /// 此接口已经不在使用，请使用无参方法
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="loginSuccessCallback"></param>
        /// <param name="loginFailedCallback"></param>
        /// <returns></returns>
        [System.Obsolete("自定义资源路径的初始化更改至构造函数中")]
        public GameObject Login([NotNull] string filePath, [NotNull] Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback = null)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");
            if (loginSuccessCallback == null)
                throw new ArgumentNullException("loginSuccessCallback");
            // Because _loginPrefab is cached, the new path takes effect only if this instance has
            // not loaded a prefab yet.
            this._filePath = filePath;
            return ShowLoginPanel(loginSuccessCallback, loginFailedCallback);
        }

        /// <summary>
        /// 注销
        /// </summary>
        /// 餐饮展厅暂时不需要账号注销，此处只有服务端注销
        public void Logout()
        {
            // Goes to the LoginModule singleton directly rather than through the container.
            PriviZo.Network.Login.LoginModule.Instance.CLogoff();
        }


        /// <summary>
        /// 获取uc的请求域名
        /// </summary>
        /// <returns></returns>
        public string GetUcHost()
        {
            var tokenLogin = DependencyInjection.Container.Resolve<ITokenLogin>();
            if (tokenLogin == null)
            {
                throw new ArgumentNullException("无法获取登录模块数据");
            }
            return tokenLogin.GetUcHost();
        }


        /// <summary>
        /// 设置uc的域名请求地址
        /// </summary>
        /// <param name="hostVer"></param>
        /// <param name="env"></param>
        public void SetUCHost(PriviZo.Network.Login.LoginModule.UCHostVersion hostVer, PriviZo.Network.Login.LoginModule.UCHostEnvironment env)
        {
            var tokenLogin = DependencyInjection.Container.Resolve<ITokenLogin>();
            if (tokenLogin == null)
            {
                throw new ArgumentNullException("无法获取登录模块数据");
            }
            tokenLogin.SetUCHost(hostVer, env);

        }
        /// <summary>
        /// 清除登录面板数据
        /// </summary>
        public void ClearLagoutData()
        {
            var loginPanelData = DependencyInjection.Container.Resolve<LoginPanelData>();
            loginPanelData?.Clear();
        }

        public void Initialize()
        {
            // Runs for each constructed RallaTor, so the config and visitor account are reloaded
            // and a location request is issued per instance.
            var settingManager = DependencyInjection.Container.Resolve<ConfigManager>();

            settingManager.LoadLoginConfig();
            settingManager.LoadLocalVisitorAccount();

            //本地定位初始化
            var locationManager = DependencyInjection.Container.Resolve<LocationManager>();
            //发起定位请求
            locationManager.InitLocation();

            //初始化数据持久化模块
            var persistenceDirectory = new PersistenceDirectory();
            // Both decorators below wrap the same JsonBookPersistence and the "Login" persistence
            // directory, so they share one underlying store.
            persistenceDirectory.Initialize("Login");
            var jsonBookPersistence = new JsonBookPersistence(persistenceDirectory, new FileManager());
            var pathConvertDecorator = new RootPathConvertDecorator(jsonBookPersistence, persistenceDirectory);

            // Update replaces whatever registration exists, so each constructed RallaTor leaves
            // the latest decorators in the container.
            AutofacHelper.Update<RootPathConvertDecorator>(pathConvertDecorator);

            // Registered under its own concrete type, separate from RootPathConvertDecorator, so
            // each is resolved by the type asked for.
            var pathConvertForLoginName = new PathConvertDecorator(jsonBookPersistence, persistenceDirectory);
            AutofacHelper.Update<PathConvertDecorator>(pathConvertForLoginName);
        }
        #region other method
        /// <summary>
        /// 根据ldentify获取组件
        /// </summary>
        /// <param name="loginPanel"></param>
        /// <returns></returns>
        public LoginView GetLoginView(GameObject loginPanel)
        {
            // Unity returns null when the object has no LoginView; panels from ShowLoginPanel
            // always have one added.
            return loginPanel.GetComponent<LoginView>();
        }

        /// <summary>
        /// 展示登陆面板
        /// </summary>
        public void ShowLoginPanel()
        {
            // Reuses the callbacks from the last Login call. Before any Login they are null, so a
            // first LoginState created here receives null callbacks.
            ShowLoginPanel(this._loginSuccessCallback, this._loginFailedCallback);
        }
        #endregion

        #region private method
        private GameObject ShowLoginPanel(Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback)
        {
            this._loginSuccessCallback = loginSuccessCallback;
            this._loginFailedCallback = loginFailedCallback;
            // A failed load leaves the field null, so the next call tries Resources.Load again.
            if (this._loginPrefab == null)
            {
                this._loginPrefab = Resources.Load<GameObject>(this._filePath);
            }
            if (this._loginPrefab != null)
            {
                // Only the first showing builds a view and pushes a LoginState. Later showings
                // just reactivate the panel, so callbacks passed then are stored but not handed to
                // a new LoginState.
                if (_loginGameObject == null)
                {
                    this._loginGameObject = GameObject.Instantiate(this._loginPrefab);
                    // LoginView is added at runtime rather than expected on the prefab.
                    var loginView = this._loginGameObject.AddComponent<LoginView>();

                    var context = DependencyInjection.Container.Resolve<IContext>();
                    context.NextState(new LoginState(loginView, loginSuccessCallback, loginFailedCallback, this._isStartup));
                    // Cleared only after the first LoginState is created, so only that state gets
                    // true.
                    _isStartup = false;
                }
                else
                {
                    _loginGameObject.SetActive(true);
                }
            }
            // Null when the prefab could not be loaded and no panel exists yet.
            return _loginGameObject;
        }
        #endregion
        /// <summary>
        /// 使用短信创建账户
        /// </summary>
        /// <param name="org">组织信息</param>
        /// <param name="smsSendSuccessCallback">短信发送成功</param>
        /// <param name="smsSendFailedCallback">短信发送失败 string("错误消息")</param>
        /// <param name="registerSuccessCallback">注册成功</param>
        /// <param name="registerFailedCallback">注册失败 string("错误消息")</param>
        /// <returns></returns>
        public static GameObject ShowRegisterPanel(OrganizationConfig org, Action smsSendSuccessCallback = null, Action<string> smsSendFailedCallback = null,
            Action registerSuccessCallback = null, Action<string> registerFailedCallback = null)
        {
            GameObject smsGO = null;
            if (_registerPrefab == null)
            {
                _registerPrefab = Resources.Load<GameObject>(_registerPrefabPath);
            }
            if (_registerPrefab != null)
            {
                // Unlike the login panel, every call instantiates a new register panel and pushes
                // a new SmsRegisterState.
                smsGO = GameObject.Instantiate(_registerPrefab);
                // Children are searched as well, so SmsRegisterView may sit on a nested object of
                // the prefab.
                var smsView = smsGO.GetComponentInChildren<SmsRegisterView>();
                var context = DependencyInjection.Container.Resolve<IContext>();
                context.NextState(new SmsRegisterState(smsView, smsSendSuccessCallback, smsSendFailedCallback, registerSuccessCallback, registerFailedCallback, org));
            }
            // Null when the prefab at _registerPrefabPath cannot be loaded.
            return smsGO;
        }
    }

    /// <summary>
    /// 用户登录信息
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// uc 返回的登录信息
        /// </summary>
        public PriviZo.Network.Login.LoginData LoginData;
        /// <summary>
        /// 是否是第三方用户
        /// </summary>
        public bool IsThridParty;

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName;

        public bool IsVisitor;
    }
}
