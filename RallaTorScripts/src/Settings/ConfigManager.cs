/*
 * Loads the login configuration and an optional local visitor account from files under the
 * streaming assets folder. LoadLoginConfig reads the file in a platform-specific way, strips
 * leading characters before the JSON on mobile, and deserializes it into ConfigData, which
 * components such as LocationManager read afterwards. When the file is missing on other platforms,
 * it writes a default skeleton config and leaves ConfigData unset. LoadLocalVisitorAccount reads a
 * small JSON file and, when it is enabled and complete, hands the account to the resolved ILogin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RallaTor.Json;
using UnityEngine;

namespace RallaTor.Scripts.Settings
{
    using System.ComponentModel;
    using System.Security.Policy;
    using Data;
    using Location;
    using Model;
    using Autofac;

    [Register(Singleton = true)]
    public class ConfigManager
    {
        private ConfigData _configData;
        public ConfigData ConfigData { get { return _configData; } }

        public ConfigManager()
        {
        }

        public void LoadLoginConfig()
        {
            // The parts are joined by plain concatenation, so any path separators must come from
            // the LoginConst values themselves.
            string configFilePath = Application.streamingAssetsPath + LoginConst.LoginAssetPath + LoginConst.LoginConfigPath;
            string configString = string.Empty;

            if (string.IsNullOrEmpty(configFilePath)) return;
           
            if (Application.platform == RuntimePlatform.Android)
            {
                WWW sr = new WWW(configFilePath);
                while (!sr.isDone)
                {
                    
                }
                if (sr.error != null)
                {
                    Debug.LogError("LoadLoginConfig Error:" + sr.error);
                }
                else if (!string.IsNullOrEmpty(sr.text))
                {
                    configString = sr.text;
                    // Drops leading characters up to the first '{', such as a byte-order mark, so
                    // the parser starts at the JSON object. Text with no brace ends up empty and
                    // is not parsed.
                    while (configString.Length > 0 && configString[0] != '{')
                    {
                        configString = configString.Remove(0, 1);
                    }
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                StreamReader sr = null;
                try
                {
                    sr = File.OpenText(configFilePath);
                }
                catch (Exception)
                {
                    Debug.LogError("LoadLoginConfig Error");
                    return;
                }

                configString = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                if (!string.IsNullOrEmpty(configString))
                {
                    while (configString.Length > 0 && configString[0] != '{')
                    {
                        configString = configString.Remove(0, 1);
                    }
                }
            }
            else if (System.IO.File.Exists(configFilePath))
            {
                configString = System.IO.File.ReadAllText(configFilePath);
            }
            else
            {
                // When the file is missing, a default config is written with one empty location
                // and an empty entry for each third-party platform. configString stays empty, so
                // _configData is not assigned on this call.
                var defaultConfig = new ConfigData();
                defaultConfig.Location = new LocationListModel();
                defaultConfig.Location.Locations = new List<LocationModel>();
                var localtion = new LocationModel();
                localtion.OrganizationConfig = new OrganizationConfig();
                localtion.RegisterOrganization = new OrganizationConfig();
                defaultConfig.Location.Locations.Add(localtion);
                defaultConfig.ThirdPlatLogin = new ThirdPlatLogin();
                defaultConfig.ThirdPlatLogin.edmodo = new EdmodoConfig();
                defaultConfig.ThirdPlatLogin.facebook = new FacebookConfig();
                defaultConfig.ThirdPlatLogin.qq = new QQConfig();
                defaultConfig.ThirdPlatLogin.wechat = new WeChatConfig();
                defaultConfig.ThirdPlatLogin.weibo = new WeiboConfig();
                var configData = PriviZo.Network.Json.JsonConvert.ToJson(defaultConfig);
                File.WriteAllText(configFilePath, configData);
            }

            // Deserialization errors are logged and then rethrown to the caller.
            if (!string.IsNullOrEmpty(configString))
            {
                try
                {
                    _configData = PriviZo.Network.Json.JsonConvert.ToObject<ConfigData>(configString);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    throw;
                }
            }
        }

        public void LoadLocalVisitorAccount()
        {
            string localVisitorFilePath = Application.streamingAssetsPath + LoginConst.LoginAssetPath + LoginConst.LocalVisitorAccountPath;

            string localVisitorString = string.Empty;

            if (Application.platform == RuntimePlatform.Android)
            {
                WWW sr = new WWW(localVisitorFilePath);
                while (!sr.isDone)
                {

                }
                if (sr.error != null)
                {
                    Debug.LogError("LoadLocalVisitorAccount Error:" + sr.error);
                }
                else if (!string.IsNullOrEmpty(sr.text))
                {
                    localVisitorString = sr.text;
                    while (localVisitorString[0] != '{')
                    {
                        localVisitorString = localVisitorString.Remove(0, 1);
                    }
                }                
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                StreamReader sr = null;
                try
                {
                    sr = File.OpenText(localVisitorFilePath);
                }
                catch (Exception)
                {
                    Debug.LogError("LoadLoginConfig Error");
                    return;
                }

                localVisitorString = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                while (localVisitorString[0] != '{')
                {
                    localVisitorString = localVisitorString.Remove(0, 1);
                }
            }
            else if (!string.IsNullOrEmpty(localVisitorFilePath) && System.IO.File.Exists(localVisitorFilePath))
            {
                if (File.Exists(localVisitorFilePath))
                {
                    localVisitorString = File.ReadAllText(localVisitorFilePath);
                }
            }

            try
            {
                // Text from whichever branch ran, possibly empty, is parsed here. A null result or
                // a missing enable key ends the method without registering an account.
                JsonData configJsonData = JsonMapper.ToObject(localVisitorString);
                if (configJsonData == null) return;

                const string NewUserData = "enable";
                if (!configJsonData.Contains(NewUserData)) return;

                // The "enable" key has to hold the boolean true for the account to be
                // registered.
                if (configJsonData[NewUserData].IsBoolean && (bool)configJsonData[NewUserData])
                {
                    const string Username = "username";
                    const string Password = "password";
                    const string Organization = "organization";
                    const string OrgIdKey = "orgIdKey";
                    const string IsVOrg = "isVOrg";
                    // These three keys are required. orgIdKey and isVOrg are optional and keep the
                    // OrganizationConfig defaults when absent; for example, isVOrg stays false.
                    if (configJsonData.Contains(Username) && configJsonData.Contains(Password) && configJsonData.Contains(Organization))
                    {
                        string username = configJsonData[Username].ToString();
                        string password = configJsonData[Password].ToString();
                        string organization = configJsonData[Organization].ToString();
                        var org = new OrganizationConfig(organization);
                        if (configJsonData.Contains(OrgIdKey))
                        {
                            org.org_id = configJsonData[OrgIdKey].ToString();
                        }
                        if (configJsonData.Contains(IsVOrg))
                        {
                            // The cast requires isVOrg to hold a JSON boolean.
                            org.isVOrg = (bool)configJsonData[IsVOrg];
                        }
                        // Keys that are present but hold empty values skip registration, so
                        // SetVisitorAccount is reached only with non-empty credentials and
                        // organization.
                        if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(organization))
                        {
                            // ILogin is resolved from the container here, so it must be registered
                            // before this method runs.
                            var logit = DependencyInjection.Container.Resolve<ILogin>();
                            logit.SetVisitorAccount(username, password, org);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

        }


    }
}
