/*
 * Lazily created singleton that maps the current build type to a user-center host environment and
 * then starts a login through LoginModule. Login reads RunEnvironment.Instance.BuildType, chooses
 * the host environment, and calls SetUCHost with the new host version before CLoginS, so the host
 * is set before each login request. The outcome comes back only through the optional completion or
 * error callbacks.
 */
using HTTPClient;
using BestHTTP;
using PriviZo.Network.Login;
using static PriviZo.Network.Login.LoginModule;
using SylaTec;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace SylaTec
{
    public class LoginManager
    {
        private static LoginManager _instance;
        private static readonly object locker = new object();

        public static LoginManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new LoginManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private constructor, so Instance is the only way to obtain the object.
        /// </summary>
        private LoginManager()
        {
        }
        
        /// <summary>
        /// 登陆
        /// </summary>
        /// <param name="user">账号</param>
        /// <param name="password">密码</param>
        /// <param name="orgname">机构名小写，供内网调试使用</param>
        /// <param name="completeCallback">登陆完成回调</param>
        /// <param name="errorCallback">登陆失败回调</param>
        public void Login(string user, string password, string orgname, UnityAction<LoginData> completeCallback = null,
            UnityAction<HTTPRequest, object[]> errorCallback = null)
        {
            UCHostEnvironment ucEnv;
            // Example: a DEBUG build logs in against TEST and a UCHK build against RELEASE; a
            // build type with no case throws ArgumentOutOfRangeException before any login call.
            switch (RunEnvironment.Instance.BuildType)
            {
                case BuildType.DEVELOPMENT: //测试
                case BuildType.DEBUG: //测试
                case BuildType.PRESSURE: //压测
                case BuildType.PREPRODUCTION: //预发布
                    ucEnv = UCHostEnvironment.TEST;
                    break;
                case BuildType.PRODUCTION: //JS发布正式
                case BuildType.UCHK: //HK发布正式
                    ucEnv = UCHostEnvironment.RELEASE;
                    break;
                case BuildType.AWSCA:
                    ucEnv = UCHostEnvironment.TEST;//uc的测试服务器
                    break;
                case BuildType.DYEJIA:
                    ucEnv = UCHostEnvironment.DYEJIA;
                    break;
                case BuildType.UCWJT:
                    ucEnv = UCHostEnvironment.UCWJT;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
            
            LoginModule.Instance.SetUCHost(UCHostVersion.VERSION_NEW, ucEnv);
            LoginModule.Instance.CLoginS(user, password, orgname, completeCallback, errorCallback);
        }
        
    }
}
