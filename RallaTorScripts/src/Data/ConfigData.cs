using System.Collections.Generic;
using PriviZo.Network.Login;
using RallaTor.Scripts.Core.Persistence;
using RallaTor.Scripts.Location;
using RallaTor.Scripts.Settings;

namespace RallaTor.Scripts.Data
{
    using Autofac;

    [System.Serializable]
    public class ConfigData
    {
        public ThirdPlatLogin ThirdPlatLogin;
        public LocationListModel Location;
    }

    [System.Serializable]
    public class OrganizationConfig
    {
        public string org_name;
        public string org_id;
        public bool useConfig;
        public bool isVOrg = false;

        public OrganizationConfig() { }
        public OrganizationConfig(string org_name)
        {
            this.org_name = org_name;
        }
    }

    [System.Serializable]
    public class ThirdPlatLogin
    {
        public FacebookConfig facebook;
        public WeiboConfig weibo;
        public WeChatConfig wechat;
        public QQConfig qq;
        public EdmodoConfig edmodo;
    }

    [System.Serializable]
    public abstract class ThirdPlatLoginBaseData
    {
        public string name;
        public string icon_normal;
        public string icon_hover;
        public string icon_press;
        public string icon_disable;
        public string tip;

        public abstract LoginModule.ThirdPlatformType GetTpType();
    }

    [System.Serializable]
    public class FacebookConfig : ThirdPlatLoginBaseData
    {
        public string client_id;
        public string redirect_uri;
        public string state;
        public string org_name;
        public override LoginModule.ThirdPlatformType GetTpType()
        {
            return PriviZo.Network.Login.LoginModule.ThirdPlatformType.FACEBOOK;
        }
    }

    [System.Serializable]
    public class WeiboConfig : ThirdPlatLoginBaseData
    {
        public override LoginModule.ThirdPlatformType GetTpType()
        {
            return PriviZo.Network.Login.LoginModule.ThirdPlatformType.SINA;
        }
    }

    [System.Serializable]
    public class WeChatConfig : ThirdPlatLoginBaseData
    {
        public string app_id;
        public string app_secret;
        public string redirect_uri;
        public string state;
        public bool useLocal;
        public string org_name;
        public override LoginModule.ThirdPlatformType GetTpType()
        {
            if (useLocal)
            {
                return PriviZo.Network.Login.LoginModule.ThirdPlatformType.WECHAT_LOCAL;
            }

            return PriviZo.Network.Login.LoginModule.ThirdPlatformType.WECHAT_WEB;
        }
    }

    [System.Serializable]
    public class QQConfig : ThirdPlatLoginBaseData
    {
        public override LoginModule.ThirdPlatformType GetTpType()
        {
            return PriviZo.Network.Login.LoginModule.ThirdPlatformType.QQ;
        }
    }

    [System.Serializable]
    public class EdmodoConfig : ThirdPlatLoginBaseData
    {
        public string org_name;
        public override LoginModule.ThirdPlatformType GetTpType()
        {
            return PriviZo.Network.Login.LoginModule.ThirdPlatformType.EDMODO;
        }
    }

    [System.Serializable]
    public class CountryCodesConfig
    {
        public List<CountryCodeData> CountryCodes;
    }

    [System.Serializable]
    public class CountryCodeData
    {
        public string CountryCodeId;
        public string CountryName;
        public string CountryText;
        public string CountryCode;
    }



    [System.Serializable]
    public class UserLoginDatas
    {
        public List<UserLoginData> UserLoginData;
    }

    [System.Serializable]
    public class UserLoginData
    {
        public string userName;
        public string encryptPassword;
        public string refreshToken;
        public string org;
        public bool isVOrg;
        public int location;
        public bool isRemeberPassword;
        public bool isAutoLogin;
    }

#if UNITY_NGUI || UNITY_TEXTMESH
    [Register(Singleton = true)]
    public class LoginPanelData
    {
        public struct UserKey
        {
            public string userName;
            public int location;
        }

        private Dictionary<UserKey, UserLoginData> _userloginDataDic = null;
        private RootPathConvertDecorator _rootPersistence;
        private const string JsonDataName = "Login.dat";
        
        public LoginPanelData()
        {
            _rootPersistence = DependencyInjection.Container.Resolve<RootPathConvertDecorator>();
            _userloginDataDic = new Dictionary<UserKey, UserLoginData>();
        }

        public UserLoginData Pop()
        {
            if (_userloginDataDic == null || _userloginDataDic.Count == 0) return null;

            var user = System.Linq.Enumerable.Last(_userloginDataDic.Keys);
            return Pop(user);
        }

        public void DeleteLoginData(UserKey user)
        {
            if (_userloginDataDic == null || _userloginDataDic.Count == 0) return;

            if (_userloginDataDic.ContainsKey(user))
            {
                _userloginDataDic.Remove(user);
            }
        }
        
        public UserLoginData Pop(UserKey user)
        {
            if (_userloginDataDic != null && _userloginDataDic.Count > 0 && _userloginDataDic.ContainsKey(user))
            {
                var loginData = _userloginDataDic[user];
                return loginData;
            }

            return null;
        }

        public void Push(UserKey user, UserLoginData userLoginData)
        {
            if(userLoginData == null) throw new System.ArgumentNullException("userLoginData");
            if (_userloginDataDic.ContainsKey(user))
            {
                _userloginDataDic[user].userName = user.userName;
                _userloginDataDic[user].encryptPassword = userLoginData.isRemeberPassword ? userLoginData.encryptPassword : string.Empty;
                _userloginDataDic[user].refreshToken = userLoginData.isRemeberPassword ? userLoginData.refreshToken : string.Empty;
                _userloginDataDic[user].org = userLoginData.isRemeberPassword ? userLoginData.org : string.Empty;
                _userloginDataDic[user].isVOrg = userLoginData.isVOrg;
                _userloginDataDic[user].location = userLoginData.location;
                _userloginDataDic[user].isAutoLogin = userLoginData.isAutoLogin;
                _userloginDataDic[user].isRemeberPassword = userLoginData.isRemeberPassword;

                var userData = _userloginDataDic[user];
                _userloginDataDic.Remove(user);

                var userloginDataDic = new Dictionary<UserKey, UserLoginData>();
                foreach (var userLoginInfo in _userloginDataDic)
                {
                    userloginDataDic.Add(userLoginInfo.Key, userLoginInfo.Value);
                }
                userloginDataDic.Add(user, userData);
                _userloginDataDic = userloginDataDic;
            }
            else
            {
                UserLoginData data = new UserLoginData()
                {
                    userName = user.userName,
                    org = userLoginData.org,
                    isVOrg = userLoginData.isVOrg,
                    encryptPassword = userLoginData.isRemeberPassword ? userLoginData.encryptPassword : string.Empty,
                    refreshToken = userLoginData.isRemeberPassword ? userLoginData.refreshToken : string.Empty,
                    location = userLoginData.location,
                    isAutoLogin = userLoginData.isAutoLogin,
                    isRemeberPassword = userLoginData.isRemeberPassword,
                };
               
                _userloginDataDic.Add(user, data);
            }
        }

        public void Serialize()
        {
            if (_rootPersistence.IsFileExist(JsonDataName))
            {
                _rootPersistence.Delete(JsonDataName);
            }

            var userLoginDatas = new System.Collections.Generic.List<UserLoginData>(_userloginDataDic.Values);
            var userloginDatas = new UserLoginDatas();
            userloginDatas.UserLoginData = userLoginDatas;

            var data = PriviZo.Network.Json.JsonConvert.ToJson(userloginDatas);
            if (data != null)
            {
                _rootPersistence.Serialize(JsonDataName, data);
            }
        }

        public void DeSerialize()
        {
            if (_rootPersistence.IsFileExist(JsonDataName))
            {
                var json = _rootPersistence.Deserialize(JsonDataName);
                if (json != null)
                {
                    var jsonString = (string)json;
                    if (string.IsNullOrEmpty(jsonString)) return;
                    if (_userloginDataDic == null)
                    {
                        _userloginDataDic = new Dictionary<UserKey, UserLoginData>();
                    }
                    _userloginDataDic.Clear();

                    if (jsonString.StartsWith("["))
                    {
                        jsonString = "{\"UserLoginData\":" + jsonString + "}";
                    }


                    var data = PriviZo.Network.Json.JsonConvert.ToObject<UserLoginDatas>(jsonString);

                    foreach (var logData in data.UserLoginData)
                    {
                        if (string.IsNullOrEmpty(logData.org))
                        {
                            logData.org = "ND";
                        }

                        UserKey user;
                        user.userName = logData.userName;
                        user.location = logData.location;
                        if (!string.IsNullOrEmpty(logData.userName))
                        {
                            if (_userloginDataDic.ContainsKey(user))
                            {
                                _userloginDataDic[user] = logData;
                            }
                            else
                            {
                                _userloginDataDic.Add(user, logData);
                            } 
                        }
                    }
                }
            }

        }

        public void Clear()
        {
            if (_userloginDataDic != null)
            {
                _userloginDataDic.Clear();
            }

            if (_rootPersistence.IsFileExist(JsonDataName))
            {
                _rootPersistence.Delete(JsonDataName);
            }
        }


    }



#endif
}
