/*
 * Fetches the square timeline from an HTTPS API and opens the blog panel that shows it.
 * ShowMicroblogs records the parent for the preview dialog, then CreateMicroblog builds the panel
 * and issues the timeline request once; RefreshMicroblogs repeats only the request. The JSON reply
 * is parsed into MicroblogInfo items, each item's image list is expanded from its comma-separated
 * ids and its addition JSON, and the items go to OnGetMicroblogFinishEvent. The remaining public
 * methods send signed GET requests for avatars, post images and user records, handing the raw
 * response to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PriviZo.Network;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriviZo.Network.Login;
using BestHTTP;

namespace EvvoTix.MicroBlog
{
    public class MicroblogsModule
    {
        /// <summary>
        /// 单例对象
        /// </summary>
        private static MicroblogsModule _instance;
        private GameObject _dlgMbPanelPfb;
        private UIDlgMicroblogsPanel _dlgMbPanel;

        private Transform _parent;
        public static MicroblogsModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MicroblogsModule();
                }
                return _instance;
            }
        }

        public UIDlgMicroblogsPanel DlgMbPanel
        {
            get
            {
                return _dlgMbPanel;
            }

            set
            {
                _dlgMbPanel = value;
            }
        }

        /// <summary>
        /// 获取博客数据的回调委托
        /// </summary>
        public UnityAction<List<MicroblogInfo>> OnGetMicroblogFinishEvent;

        public void ShowMicroblogs(Transform parent)
        {
            // Set before the panel is built so preview dialogs opened from it are placed under the
            // same parent.
            MicroBlogPreviewManager.Parent = parent;
            CreateMicroblog(parent);
        }

        /// <summary>
        /// 刷新微博数据
        /// </summary>
        public void RefreshMicroblogs()
        {
            OpenUrl();
        }

        private void CreateMicroblog(Transform parent)
        {
            // The panel is created and the timeline fetched only on the first call; later calls do
            // nothing while DlgMbPanel is set.
            if (DlgMbPanel == null)
            {
                DlgMbPanel = OpenDlgMbImgPanel(parent);
                OpenUrl();
            }
        }

        private void OpenUrl()
        {
            string host = "timeline.api.example";
            // Both placeholders are filled, giving the path /v0.1/timelines/square/0 with
            // $count=true as its query.
            string requestUrl = string.Format("/v0.1/timelines/{0}/{1}?$count=true", "square", 0);

            HTTPMethods method = HTTPMethods.Get;

            NetworkRequest resquest = new NetworkRequest(host, requestUrl, OnMicroblogsInfoCallBack, method);
            resquest.scheme = "https://";
            // The header is built from the same method, path and host that the request uses, so
            // those three must stay in step if any of them changes.
            string Authorization = LoginModule.Instance.GetLoginHeader(method, requestUrl, host);
            resquest.Headers.Add("Authorization", Authorization);
            resquest.Connect();
        }
        private void OnMicroblogsInfoCallBack(HTTPRequest resquest, System.Object[] args)
        {
            // A request with no response ends here and no event fires.
            if (resquest.Response == null)
            {
                return;
            }
            //定义一个反序列化的类
            MBInfoList jsons = JsonConvert.DeserializeObject<MBInfoList>(Encoding.UTF8.GetString(resquest.Response.Data));

            if (jsons == null || jsons.items == null)
            {
                return;
            }

            // Fills each item's imgListinfo before subscribers see the list.
            for (int i = 0; i < jsons.items.Count; i++)
            {
                jsons.items[i].imgListinfo = GetImageList(jsons.items[i]);
            }

            // An empty items list or no subscriber means the event is not raised.
            if (jsons != null && jsons.items.Count > 0 && OnGetMicroblogFinishEvent != null)
            {
                OnGetMicroblogFinishEvent(jsons.items);
            }
        }

        /// <summary>
        /// Shape of the timeline reply; Json.NET fills count and items from the JSON fields of
        /// those names.
        /// </summary>
        public class MBInfoList
        {
            public int count;
            public List<MicroblogInfo> items;
        }

        /// <summary>
        /// 打开微博面板
        /// </summary>
        /// <param name="parent">窗口父物体</param>
        /// <returns></returns>
        public UIDlgMicroblogsPanel OpenDlgMbImgPanel(Transform parent)
        {
            // A new panel is instantiated on each call; CreateMicroblog keeps a single panel by
            // calling this only while DlgMbPanel is null.
            _dlgMbPanelPfb = LoadAssetsByAssetBundle.Instance.LoadAseets<GameObject>(MicroblogDataManager.WeiboABPath, "DlgMicroblogPanel");
            GameObject go = GameObject.Instantiate(_dlgMbPanelPfb, parent);
            UIDlgMicroblogsPanel dlgMbPanel = new UIDlgMicroblogsPanel();
            dlgMbPanel.uiPanel = go.GetComponent<RectTransform>();
            dlgMbPanel.Init();
            dlgMbPanel.ShowDialog();
            return dlgMbPanel;
        }
        public void GetUserFaceTex(int uid, UnityAction<HTTPRequest, System.Object[]> callback)
        {
            string host = "avatar.cdn.example";
            // The uid fills both placeholders, e.g. uid 42 gives
            // /v0.1/static/cscommon/avatar/42/42.jpg?size=80.
            string requestUrl = string.Format("/v0.1/static/cscommon/avatar/{0}/{1}.jpg?size=80", uid, uid);
            HTTPMethods method = HTTPMethods.Get;
            NetworkRequest resquest = new NetworkRequest(host, requestUrl, callback, method);
            resquest.scheme = "https://";
            string Authorization = LoginModule.Instance.GetLoginHeader(method, requestUrl, host);
            resquest.Headers.Add("Authorization", Authorization);
            resquest.Connect();
        }

        public void GetMicroblogSingleTex(string dentryID, UnityAction<HTTPRequest, System.Object[]> callback, int size = 240)
        {
            string host = "content.cdn.example";
            // size defaults to 240 and goes straight into the query, giving
            // size=240&ext=jpg&profile=true for the default.
            string requestUrl = string.Format("/v0.1/download?dentryId={0}&size={1}&ext=jpg&profile=true", dentryID, size);
            HTTPMethods method = HTTPMethods.Get;
            NetworkRequest resquest = new NetworkRequest(host, requestUrl, callback, method);
            resquest.scheme = "https://";
            string Authorization = LoginModule.Instance.GetLoginHeader(method, requestUrl, host);
            resquest.Headers.Add("Authorization", Authorization);
            resquest.Connect();
        }

        public void GetUserInfo(int uid, UnityAction<HTTPRequest, System.Object[]> callback)
        {
            string host = "users.api.example";
            string requestUrl = string.Format("/v0.93/users/{0}", uid);
            HTTPMethods method = HTTPMethods.Get;
            NetworkRequest resquest = new NetworkRequest(host, requestUrl, callback, method);
            resquest.scheme = "https://";
            string Authorization = LoginModule.Instance.GetLoginHeader(method, requestUrl, host);
            resquest.Headers.Add("Authorization", Authorization);
            resquest.Connect();
        }

        /// <summary>
        /// Returns an empty list when image_list or addition is empty, and null only when info is
        /// null.
        /// </summary>
        private List<MicroblogImageInfo> GetImageList(MicroblogInfo info)
        {
            if (info != null)
            {
                List<MicroblogImageInfo> newImageInfo = new List<MicroblogImageInfo>();
                string imageIndex = info.image_list;
                if (!string.IsNullOrEmpty(imageIndex))
                {
                    // image_list is split on commas, so "a,b" yields the ids a and b in that
                    // order, and the output list keeps that order.
                    List<string> indexs = new List<string>(imageIndex.Split(','));
                    if (indexs != null && indexs.Count > 0)
                    {
                        if (info != null && !string.IsNullOrEmpty(info.addition))
                        {
                            JObject json = JObject.Parse(info.addition);
                            for (int i = 0; i < indexs.Count; i++)
                            {
                                MicroblogImageInfo imageInfo = new MicroblogImageInfo();
                                string id = indexs[i];
                                imageInfo.id = id;
                                JToken value;
                                // Ids with no key in addition are skipped; a found id takes that
                                // key's value as its extension and its size from
                                // addition.imageSize[id].
                                if (json.TryGetValue(id, out value))
                                {
                                    imageInfo.extension = json[id].ToString();
                                    // float.TryParse leaves width or height at 0 when the text
                                    // does not parse as a number.
                                    float.TryParse(json["imageSize"][id]["width"].ToString(), out imageInfo.width);
                                    float.TryParse(json["imageSize"][id]["height"].ToString(), out imageInfo.height);

                                    newImageInfo.Add(imageInfo);
                                }
                            }
                        }
                    }
                }
                if (newImageInfo != null)
                {
                    return newImageInfo;
                }
            }

            return null;
        }
    }
}
