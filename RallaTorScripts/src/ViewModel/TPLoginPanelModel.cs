/*
 * Drives third-party login on the login view. Initialize sets up CEF, attaches an embedded web
 * component to TPPanel and hooks its URL and copy-data events, loads each configured platform
 * entry into a table keyed by name, then builds buttons for the names the current location lists.
 * Clicking a button records the platform in _tpType, builds its authorization URL from config and
 * opens it in the panel. Page responses return through OnTpLoginCallBack or
 * OnLocalTpLoginCallBack, which use _tpType to extract a value, check its prefix and pass it to
 * LoginModule before closing the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RallaTor.Scripts.View;
using RallaTor.Scripts.Model;
using RallaTor.Scripts.Patch;
using CEF;
using RallaTor.Json;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Autofac;
using RallaTor.Scripts.Settings;
using RallaTor.Scripts.Data;
using System.Text.RegularExpressions;
using UnityEngine;
using System.IO;
using PriviZo.Network.Login;
using RallaTor.Scripts.Location;
using ThirdPlatformType = PriviZo.Network.Login.LoginModule.ThirdPlatformType;

namespace RallaTor.Scripts.ViewModel
{
    public class TPLoginPanelModel
    {
        private readonly LoginView _loginView;
        private readonly ILogin _login;
        /// <summary>
        /// Platform chosen by the last button click; both response handlers read it to decide how
        /// to parse the page data, so it must be set before the page answers.
        /// </summary>
        private ThirdPlatformType _tpType;
        /// <summary>
        /// Embedded browser added to TPPanel in Initialize; stays null when the view has no
        /// TPPanel.
        /// </summary>
        private NdWebUIComponent _web;
        /// <summary>
        /// Configured platform entries keyed by their name field; CreateButtons matches location
        /// names against these keys, so a listed name with no config gets no button.
        /// </summary>
        Dictionary<string, ThirdPlatLoginBaseData> _tpList = new Dictionary<string, ThirdPlatLoginBaseData>();
        /// <summary>
        /// Buttons from the latest CreateButtons run; ClearBtns destroys and empties them before
        /// each rebuild.
        /// </summary>
        System.Collections.Generic.List<Button> _btns = new System.Collections.Generic.List<Button>();
        /// <summary>
        /// Button prefab, loaded from Resources on first use and reused for every later button.
        /// </summary>
        private GameObject tpBtnPrefab;

        public TPLoginPanelModel(LoginView loginView, ILogin login)
        {
            _loginView = loginView;
            _login = login;
        }

        /// <summary>
        /// CEF is initialized before the web component is added, and buttons are built last because
        /// CreateButtons only shows platforms already loaded into _tpList.
        /// </summary>
        public void Initialize()
        {
            CefHelper.InitializeCef();
            if (_loginView.TPPanel != null)
            {
                _web = _loginView.TPPanel.AddComponent<NdWebUIComponent>();
                if(_web != null)
                {
                    _web.OnUrlResponse.AddListener(OnTpLoginCallBack);
                    _web.OnReceiveCopyData.AddListener(OnLocalTpLoginCallBack);
                }
            }

            if(_loginView.TPPanel != null)
            {
                // Close hides the background and closes the page, Refresh reloads it; a missing
                // child object or Button component is skipped by the null-conditional chain.
                _loginView.TPPanel.transform.Find("Close")?.GetComponent<Button>()?.onClick.AddListener(() => {
                    _loginView.TPPanelBG?.SetActive(false);
                    _web?.Close();
                });
                _loginView.TPPanel.transform.Find("Refresh")?.GetComponent<Button>()?.onClick.AddListener(() => {
                    _web?.Reload();
                });
            }

            ConfigManager configManager = DependencyInjection.Container.Resolve<ConfigManager>();
            // Only these five entries are read. A null entry is skipped by AddTpInfo, but two
            // entries sharing one name make Dictionary.Add throw.
            if(configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null)
            {
                AddTpInfo(configManager.ConfigData.ThirdPlatLogin.wechat);
                AddTpInfo(configManager.ConfigData.ThirdPlatLogin.weibo);
                AddTpInfo(configManager.ConfigData.ThirdPlatLogin.qq);
                AddTpInfo(configManager.ConfigData.ThirdPlatLogin.edmodo);
                AddTpInfo(configManager.ConfigData.ThirdPlatLogin.facebook);
            }
            
            CreateButtons();
        }

        /// <summary>
        /// Shows or hides the overflow panel; driven by hovering over the More button.
        /// </summary>
        void ShowMoreTp(bool show)
        {
            _loginView.MoreTpBtnPanel.gameObject.SetActive(show);
        }

        /// <summary>
        /// Rebuilds the buttons in the order the current location lists them, using only names
        /// present in _tpList. Calling it again replaces earlier buttons, since ClearBtns destroys
        /// them first.
        /// </summary>
        internal void CreateButtons()
        {
            ClearBtns();

            LocationManager locationManager = DependencyInjection.Container.Resolve<LocationManager>();
            // A null list builds no buttons and hides the whole third-party area further down.
            List<string> tpList = locationManager.CurrLocation.ThirdPlatLogin;
            if(tpList != null)
            {
                for (int i = 0; i < tpList.Count; i++)
                {
                    if (_tpList.ContainsKey(tpList[i]))
                    {
                        var btn = CreateTPButton(_tpList[tpList[i]]);
                        _btns.Add(btn);
                    }
                }
            }
            
            // The first four buttons go into TpBtnPanel and the rest into MoreTpBtnPanel; six
            // buttons put indices 0 to 3 in the main panel and 4 and 5 in the overflow. Only the
            // main-panel call passes false, so those buttons keep local layout instead of world
            // position.
            for (int i = 0; i < _btns.Count; i++)
            {
                if (i < 4)
                {
                    _btns[i].transform.SetParent(_loginView.TpBtnPanel, false);
                }
                else
                {
                    _btns[i].transform.SetParent(_loginView.MoreTpBtnPanel);
                }
            }

            // More than four buttons means some sit in the overflow panel, so More is shown, moved
            // to the end of the row and given hover handlers. The handlers are nulled first so
            // repeated rebuilds do not stack them.
            if (_btns.Count > 4)
            {
                _loginView.BtnMore.SetActive(true);
                _loginView.BtnMore.transform.SetAsLastSibling();
                var customBtn = _loginView.BtnMore.GetComponent<CustomButton>();
                if (!customBtn)
                {
                    customBtn = _loginView.BtnMore.AddComponent<CustomButton>();
                }
                customBtn.onPointerEnter = null;
                customBtn.onPointerExit = null;
                customBtn.onPointerEnter += (data) => { ShowMoreTp(true); };
                customBtn.onPointerExit+= (data) => { ShowMoreTp(false); };
            }
            else 
            {
                _loginView.BtnMore.SetActive(false);
            }

            // This tests the location's name list, not the built buttons, so listed names lacking
            // config still count. With names present the area is shown only off Android and
            // iPhone; on those platforms its state is left as it was.
            if (tpList == null || tpList.Count == 0)
            {
                _loginView.ThirdPartyLogin.gameObject.SetActive(false);
            }
            else
            {
                if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    _loginView.ThirdPartyLogin.gameObject.SetActive(true);
                }
            }
        }

        private void ClearBtns()
        {
            if (_btns != null)
            {
                for (int i = 0; i < _btns.Count; i++)
                {
                    UnityEngine.Object.Destroy(_btns[i].gameObject);
                }
                _btns.Clear();
            }
        }

        /// <summary>
        /// Clicking starts login for the entry's platform type and hovering shows that platform's
        /// tip. With no normal icon, or one that fails to load, the button falls back to the name
        /// as text with color tint; otherwise the icon hides the label and sprite swap uses the
        /// hover, press and disabled icons, each of which may be null.
        /// </summary>
        private Button CreateTPButton(ThirdPlatLoginBaseData data)
        {
            if (tpBtnPrefab == null)
            {
                string tpPath = LoginConst.LoginResPath + "BtnTP";
                tpBtnPrefab = UnityEngine.Resources.Load<UnityEngine.GameObject>(tpPath);
            }
            GameObject btn = UnityEngine.Object.Instantiate<GameObject>(tpBtnPrefab);

            CustomButton customBtn = btn.AddComponent<CustomButton>();
            customBtn.onClick.AddListener(delegate { ThirdPartLogin(data.GetTpType()); });
            customBtn.onPointerEnter += delegate(PointerEventData a) {
                var type = data.GetTpType();
                var tips = GetTpTip(type);
                TipsManager.ShowTips(tips, _loginView.transform, 0f);
            };
            customBtn.onPointerExit += delegate (PointerEventData a) {
                TipsManager.HiddenTips();
            };

            Text text = customBtn.transform.GetComponentInChildren<Text>();
            if(string.IsNullOrEmpty(data.icon_normal))
            {
                text.text = data.name;
                customBtn.transition = Selectable.Transition.ColorTint;
            }
            else
            {
                var sprite = GetSprite(data.icon_normal);
                if (sprite == null)
                {
                    text.text = data.name;
                    customBtn.transition = Selectable.Transition.ColorTint;
                }
                else
                {
                    if (text)
                    {
                        text.gameObject.SetActive(false);
                    }
                    var image = customBtn.transform.GetComponent<Image>();
                    image.sprite = sprite;
                    customBtn.transition = Selectable.Transition.SpriteSwap;
                    SpriteState spriteState = customBtn.spriteState;
                    spriteState.highlightedSprite = GetSprite(data.icon_hover);
                    spriteState.pressedSprite = GetSprite(data.icon_press);
                    spriteState.disabledSprite = GetSprite(data.icon_disable);
                    customBtn.spriteState = spriteState;
                }
            }
            return customBtn;
        }
        
        /// <summary>
        /// Both WeChat types share one tip; any type not listed yields an empty string.
        /// </summary>
        private string GetTpTip(ThirdPlatformType type)
        {
            string tips = string.Empty;
            switch (type)
            {
                case ThirdPlatformType.QQ:
                    tips = LoginConst.QQTips;
                    break;
                case ThirdPlatformType.WeChat:
                case ThirdPlatformType.WeChatSub:
                    tips = LoginConst.WeChatTips;
                    break;
                case ThirdPlatformType.weibo:
                    tips = LoginConst.WeiboTips;
                    break;
                case ThirdPlatformType.Edmodo:
                    tips = LoginConst.EdmodoTips;
                    break;
                case ThirdPlatformType.Facebook:
                    tips = LoginConst.FacebookTips;
                    break;
                default:
                    break;
            }
            return tips;
        }

        /// <summary>
        /// Loads an image from StreamingAssets under LoginAssetPath synchronously: the loop spins
        /// until the WWW request completes, holding up the caller. An empty path, a logged load
        /// error or a missing texture all return null.
        /// </summary>
        private Sprite GetSprite(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var localPath = Application.streamingAssetsPath + LoginConst.LoginAssetPath + path;
            var www = new WWW(localPath);
            while (true)
            {
                if (www.isDone)
                {
                    break;
                }
            }
            if (www.error != null)
            {
                Debug.LogError(www.error);
            }
            else if (www.texture != null)
            {
                // The sprite always takes a 70 by 70 region from the texture's bottom-left corner
                // with its pivot at Vector2.zero, whatever the image's size.
                var sprite = Sprite.Create(www.texture, new Rect(0, 0, 70, 70), Vector2.zero);//这个width和height也是个坑 最好是和png等比 不然会变形
                return sprite;
            }
            return null;
        }

        /// <summary>
        /// The entry's name becomes the key that the location's platform names must match exactly.
        /// </summary>
        private void AddTpInfo(ThirdPlatLoginBaseData data)
        {
            if(data != null)
                _tpList.Add(data.name, data);
        }

        /// <summary>
        /// Records the platform for the response handlers, shows the background and loading
        /// indicator, then opens the URL sized to TPPanelBG's rect. Both WeChat types get an extra
        /// Reload right after opening.
        /// </summary>
        private void ThirdPartLogin(ThirdPlatformType type) {
            _tpType = type;
            if (_loginView.TPPanelBG != null) _loginView.TPPanelBG.SetActive(true);
            if (_loginView.TPPanel != null) _loginView.TPPanel.transform.Find("Loading").gameObject.SetActive(true);
            
            var url = GetThirdPartyUrl(type);
            RectTransform rect = _loginView.TPPanelBG.GetComponent<RectTransform>();
            if(rect)
            {
                _web.OpenUrl(url, (int)rect.rect.width, (int)rect.rect.height, UrlType.TP);
                if(type == ThirdPlatformType.WeChatSub || type == ThirdPlatformType.WeChat)
                {
                    _web.Reload();
                }
            }
        }

        /// <summary>
        /// Takes a URL template from ILogin and fills its format placeholders from config: Edmodo
        /// gets org_name as {0}, Facebook gets client_id, redirect_uri and state as {0} to {2}, and
        /// both WeChat types get app_id, the escaped redirect_uri and state. QQ, weibo, other types
        /// or a missing config section return the template unchanged.
        /// </summary>
        private string GetThirdPartyUrl(ThirdPlatformType type)
        {
            var url = _login.ThirdPartyUrl(type);
            LocationManager locationManager = DependencyInjection.Container.Resolve<LocationManager>();
            ConfigManager configManager = DependencyInjection.Container.Resolve<ConfigManager>();
            switch (type)
            {
                case ThirdPlatformType.Edmodo:
                    if(configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.edmodo != null)
                    {
                        EdmodoConfig config = configManager.ConfigData.ThirdPlatLogin.edmodo;
                        url = string.Format(url, config.org_name);
                    }
                    break;
                case ThirdPlatformType.Facebook:
                    if(configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.facebook != null)
                    {
                        FacebookConfig config = configManager.ConfigData.ThirdPlatLogin.facebook;
                        url = string.Format(url, config.client_id, config.redirect_uri, config.state);
                    }
                    break;
                case ThirdPlatformType.WeChat:
                    configManager = DependencyInjection.Container.Resolve<ConfigManager>();
                    if(configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.wechat != null)
                    {
                        WeChatConfig config = configManager.ConfigData.ThirdPlatLogin.wechat;
                        var url_encode = WWW.EscapeURL(config.redirect_uri);     //URL必须进行URL编码，否则后面的token无法获取
                        url = string.Format(url, config.app_id, url_encode, config.state);
                    }
                    break;
                case ThirdPlatformType.WeChatSub:
                    configManager = DependencyInjection.Container.Resolve<ConfigManager>();
                    if (configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.wechat != null)
                    {
                        WeChatConfig config = configManager.ConfigData.ThirdPlatLogin.wechat;
                        var url_encode = WWW.EscapeURL(config.redirect_uri);     //URL必须进行URL编码，否则后面的token无法获取
                        url = string.Format(url, config.app_id, url_encode, config.state);
                    }
                    break;
            }
            return url;
        }

        // 热点账号登录通过拦截http获取到登录的全局参数
        private void OnLocalTpLoginCallBack(int arg0, string data)
        {
            // A plain loading-state string is ignored; other data is parsed as JSON, and only
            // objects holding both messageName and eventData go on. Only WeChatSub is handled;
            // other platform types end with no effect, and arg0 is not read. Data that is not JSON
            // makes the parser throw, and the catch rethrows it unchanged.
            try
            {
                if (data.Equals("CEF.RespLoadingState"))
                {
                    return;
                }
                JsonData resultData = JsonMapper.ToObject(data);
                if(resultData.Contains("messageName") && resultData.Contains("eventData"))
                {
                    var url = TpUrlParse(resultData["eventData"].ToString(), _tpType);
                    switch (_tpType)
                    {
                        case ThirdPlatformType.WeChatSub:
                            {
                                ConfigManager configManager = DependencyInjection.Container.Resolve<ConfigManager>();
                                if (configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.wechat != null)
                                {
                                    WeChatConfig config = configManager.ConfigData.ThirdPlatLogin.wechat;
                                    // Stored before the prefix check, so the secret is set even
                                    // when the URL does not match.
                                    LoginModule.WeChatAppSecret = config.app_secret;
                                    if (url.StartsWith(config.redirect_uri))
                                    {
                                        // The whole extracted value, not a parsed token, becomes
                                        // third_access_token; app_id and org_name come from the
                                        // WeChat config.
                                        ThirdTokenRequestData data60 = new ThirdTokenRequestData();
                                        data60.app_id = config.app_id;
                                        data60.third_access_token = url;
                                        LocationManager locationManager = DependencyInjection.Container.Resolve<LocationManager>();
                                        data60.org_name = config.org_name;
                                        LoginModule.Instance.OnTPLoginCallBack(data60, _tpType, false, true);
                                        _loginView.TPPanelBG?.SetActive(false);
                                        _web?.Close();
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    return;
                                }

                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A false result throws; a LoadingState action hides the loading indicator but processing
        /// continues. The data passes the same JSON filter as the copy-data handler, a value is
        /// extracted for _tpType, and a per-platform prefix check decides whether LoginModule gets
        /// it. A mismatch returns early and leaves the panel open. WeChatSub always returns here,
        /// as its login completes in OnLocalTpLoginCallBack.
        /// </summary>
        public void OnTpLoginCallBack(UrlResponse response)
        {
            if(!response.result)
            {
                throw new ArgumentException("CEF解析第三方登录URL发生出错，请确认URL是否正确");
            }
            if (response.action == ResponseAct.LoadingState)
            {
                if (_loginView.TPPanel != null) _loginView.TPPanel.transform.Find("Loading").gameObject.SetActive(false);
            }
            string data = response.data.ToString();
            try
            {            
                if (data.Equals("CEF.RespLoadingState"))
                {
                    return;
                }        

                JsonData resultData = JsonMapper.ToObject(data);
                if(resultData.Contains("messageName") && resultData.Contains("eventData"))
                {
                    var url = TpUrlParse(resultData["eventData"].ToString(), _tpType);
                    switch (_tpType)
                    {
                        case ThirdPlatformType.Edmodo:
                            // Edmodo passes the URL as a plain string, not a token request, once
                            // it starts with the fixed token-injection prefix.
                            if(url.StartsWith("https://auth.login.example/oauth/inject-token.html?type=edmodo&token="))
                            {
                                LoginModule.Instance.OnTPLoginCallBack(url, _tpType, false, true);
                            }else
                            {
                                return;
                            }
                            break;
                        case ThirdPlatformType.WeChatSub:
                            return;
                        case ThirdPlatformType.WeChat:
                            {
                                ConfigManager configManager = DependencyInjection.Container.Resolve<ConfigManager>();
                                // With no WeChat config nothing is sent, yet the case still
                                // breaks, so the panel closes below without a login.
                                if (configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.wechat != null)
                                {
                                    var config = configManager.ConfigData.ThirdPlatLogin.wechat;
                                    if (url.StartsWith(config.redirect_uri))
                                    {
                                        LoginModule.Instance.OnTPLoginCallBack(url, _tpType, false, true);
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }
                            break;
                        case ThirdPlatformType.Facebook:
                            {
                                ConfigManager configManager = DependencyInjection.Container.Resolve<ConfigManager>();
                                FacebookConfig config = configManager.ConfigData.ThirdPlatLogin.facebook;
                                // Facebook sends a token request built from client_id, org_name
                                // and the full URL once the URL starts with the configured
                                // redirect_uri.
                                if (url.StartsWith(config.redirect_uri))
                                {
                                    if (configManager.ConfigData != null && configManager.ConfigData.ThirdPlatLogin != null && configManager.ConfigData.ThirdPlatLogin.facebook != null)
                                    {
                                        ThirdTokenRequestData data60 = new ThirdTokenRequestData();
                                        data60.app_id = config.client_id;
                                        data60.third_access_token = url;
                                        LocationManager locationManager = DependencyInjection.Container.Resolve<LocationManager>();
                                        data60.org_name = config.org_name;
                                        LoginModule.Instance.OnTPLoginCallBack(data60, _tpType, false, true);
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                            break;
                        case ThirdPlatformType.QQ:
                        case ThirdPlatformType.weibo:
                        default:
                            // QQ, weibo and any other type send the URL as a string once it starts
                            // with the fixed SSO prefix.
                            if (url.StartsWith("http://sso.login.example"))
                            {
                                LoginModule.Instance.OnTPLoginCallBack(url, _tpType, false, true);
                            }
                            else
                            {
                                return;
                            }
                            break;
                    }
                    // Reached only when a case breaks instead of returning; this hides the
                    // background and closes the page.
                    _loginView.TPPanelBG?.SetActive(false);
                    _web?.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
            
        }

        /// <summary>
        /// Edmodo and Facebook get the data back unchanged. For every other type, data containing
        /// the fixed release-host address is cut by the regex to the shortest text between
        /// session_id= and &amp;fromway=, and only the first match is used:
        /// "?session_id=abc12&amp;fromway=pc" yields "abc12". With no match the original data is
        /// returned and a log line is written.
        /// </summary>
        private string TpUrlParse(string responseData, ThirdPlatformType type)
        {
            var result = responseData;
            switch (type)
            {
                case ThirdPlatformType.Edmodo:
                case ThirdPlatformType.Facebook:
                    break;
                case ThirdPlatformType.QQ:
                case ThirdPlatformType.weibo:
                case ThirdPlatformType.WeChat:
                case ThirdPlatformType.WeChatSub:
                default:
                    if (responseData.Contains("http://release.login.example/"))
                    {
                        string strRegex = @"(?<=session_id=).*?(?=&fromway=)";
                        MatchCollection mc = Regex.Matches(responseData, strRegex);
                        if (mc.Count > 0)
                        {
                            result = mc[0].Value;
                        }
                        else
                        {
                            Debug.Log("登录失败");
                        }
                    }
                    break;
            }
            return result;
        }
    }
}
