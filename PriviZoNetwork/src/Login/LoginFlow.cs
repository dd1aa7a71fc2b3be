/*
 * Logs a user in, either directly or after obtaining a session. Logins picks the path; on the
 * session path, OnSessionCallBack encrypts the password with the session id and sends the login,
 * and OnLoginSession decrypts the reply with that same id. Both paths report status 1 with the
 * login data.
 */
using PriviZo.Network.Login.Data;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using PriviZo.Network.Json;
namespace PriviZo.Network.Login
{
    public class LoginFlow : RequestWithSession
    {
        UnityAction<int, LoginData> _callback;
        LoginData _loginData;

        public LoginFlow(LoginData loginInfo, UnityAction<int, LoginData> callback = null,bool needSession=false)
        {
            this._loginData = loginInfo;
            this._callback = callback;
            this._needSession = needSession;
        }

        public new void Logins()
        {
            if (LoginModule.Instance.GetUCHostVersionType() == (int) LoginModule.UCHostVersion.v1_0)
            {
                // A v1_0 host overrides the constructor flag, so the session path runs even when
                // needSession was false.
                _needSession = true;
            }
            if (_needSession)
            {
                var sr = new SessionRequestBase();
                sr.GetSession(SessionType.Login,LoginModule.Device_id,this);
            }
            else
            {
                LoginRequest.CLoginS(_loginData, (ld) => { _callback(1, ld); }, null).Connect ();
            }
        }

        /// <summary>
        /// Reads encrypted fields from the reply but writes plain values into the stored
        /// _loginData, which is what the callback receives.
        /// </summary>
        void OnLoginSession(LoginData loginData)
        {
            //decrypt
            _loginData.user_id = MathMethods.DecryptDES(loginData.user_id, _session.session_id);
            _loginData.mac_key = MathMethods.DecryptDES(loginData.mac_key, _session.session_id);
            _loginData.auth_id = MathMethods.DecryptDES(loginData.auth_id, _session.session_id);
            _loginData.auth_items = MathMethods.DecryptDES(loginData.auth_items, _session.session_id);

            _callback(1, _loginData);
        }

        public void OnSessionCallBack(SessionIDData data)
        {

            //encrypt
            string encrypted = LoginTool.EncryptPassword(_loginData.password);
            // The password is first transformed by LoginTool, then DES-encrypted keyed by the
            // session id.
            _loginData.loginRequestData.password = MathMethods.EncryptDES(encrypted, data.session_id);
            _loginData.loginRequestData.session_id = data.session_id;

            // Stored before the login is sent, so OnLoginSession can decrypt with this session id.
            this._session = data;

            // When is_normal is false, no login request is sent here.
            if (data.is_normal == true)
            {
                LoginRequest.CLoginS(_loginData,OnLoginSession, null).Connect ();
            }
        }

        /// <summary>
        /// Stores the code in the inherited _identifyCode field.
        /// </summary>
        public virtual void IdentifyCodeValid (string identifyCode){
            this._identifyCode = identifyCode;

        }
    }
}
