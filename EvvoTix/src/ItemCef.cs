/*
 * Embeds CEF web pages in scene items through NdrWebUIComponent: ItemCefWeb opens a plain URL, and
 * ItemCefWordCard opens a URL together with a tool path. Create sets up Root, the web component, a
 * Canvas, a GraphicRaycaster and a BoxCollider, then calls Play, which sizes the RectTransform
 * from Data and opens the page. The page reports back through OnReceiveCopyData: message 50004
 * carries JSON whose "info" text goes to OnReceiveContent, and message 30005 starts a background
 * thread that raises a static loaded event after a delay. SyncData copies the transform into Data
 * for saving, and Destroy aborts any pending delay thread and destroys Root.
 */
using CEF;
using EvvoTix.CefHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriviZo.DataProvider.BaseData;
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace EvvoTix
{

    /// <summary>
    /// Holds extension helpers that prepare item data before the item is created or played.
    /// </summary>
    public static class ItemCefManager
    {
        /// <summary>
        /// 抽奖网页url地址
        /// </summary>
        /// <param name="itemData"></param>
        public static void CreateLotteryURL(this ItemDataCefWeb itemData)
        {
            // Only a logged-in session changes anything; otherwise uckey and urlPath keep their
            // empty defaults, and Play then opens no page.
            if (PriviZo.Network.Login.LoginModule.Instance.isLogin)
            {
                var host = PriviZo.Network.Login.LoginModule.Instance.GetUCHost();
                // The signature is computed for a GET on "/" against the same host written into
                // the string. For header A and host H the text is
                // Authorization:A,request_uri="/",host="H".
                var signInfo = "Authorization:" + PriviZo.Network.Login.LoginModule.Instance.GetLoginHeader(BestHTTP.HTTPMethods.Get, "/", host) + ",request_uri=\"/\",host=\"" + host + "\"";
                // The bytes come from Encoding.Default, the platform's default code page, and are
                // Base64-encoded so they can be appended as text after the login route.
                itemData.uckey = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(signInfo));
                // Play reads this through WebUrl, so this must run before Create or Play for the
                // signed URL to be opened.
                itemData.urlPath = "http://lotteryweb.example/#/login/" + itemData.uckey;
            }
        }
    }

    /// <summary>
    /// These events are static and shared by every instance; each listener receives the item that
    /// raised the event.
    /// </summary>
    public class ItemCefModuleEvent
    {
        /// <summary>
        /// Raised from ItemCefWeb's background delay thread after the page sends message 30005.
        /// </summary>
        public class OnICLoadedUnityEvent : UnityEvent<ItemCefWeb> { }
        //实例化的Event
        public static OnICLoadedUnityEvent OnICLoadedEvent = new OnICLoadedUnityEvent();

        public class OnICWordCardLoadedUnityEvent : UnityEvent<ItemCefWordCard> { }
        //实例化的Event
        public static OnICWordCardLoadedUnityEvent OnICWordCardLoadedEvent = new OnICWordCardLoadedUnityEvent();
    }

    /// <summary>
    /// The saved data of a web item; urlPath is the address that Play opens.
    /// </summary>
    public class ItemDataCefWeb : BaseData
    {
        public string urlPath = string.Empty;
        public string uckey = string.Empty;
    }

    public class ItemCefWeb : BaseInstance
    {
        /// <summary>
        /// Data must be an ItemDataCefWeb; otherwise this cast yields null, and WebUrl and SyncData
        /// throw NullReferenceException.
        /// </summary>
        private ItemDataCefWeb ItemCefWebData
        {
            get { return Data as ItemDataCefWeb; }
        }

        public string WebUrl{
            get{
                return ItemCefWebData.urlPath;
            }
        }

        [PriviZo.DataProvider.DataConvert.Regardless]
        private NdrWebUIComponent _webComponent = null;
        [PriviZo.DataProvider.DataConvert.Regardless]
        private string _speekId = string.Empty;
        [PriviZo.DataProvider.DataConvert.Regardless]
        private GraphicRaycaster _raycaster = null;
        public GraphicRaycaster Raycaster { get { return _raycaster; } set { _raycaster = value; } }
        /// <summary>
        /// Holds the delay thread started for message 30005; a new message aborts the previous
        /// thread before starting another.
        /// </summary>
        private Thread _threadLoaded = null;
        /// <summary>
        /// Receives the "info" text from message 50004, only when that text is non-empty and a
        /// handler is set.
        /// </summary>
        public UnityAction<string> OnReceiveContent;

        public ItemCefWeb() : base()
        {
            Data = new ItemDataCefWeb();
        }

        /// <summary>
        /// If data is not an ItemDataCefWeb, the as-cast leaves Data null.
        /// </summary>
        public ItemCefWeb(BaseData data) : base()
        {
            Data = data as ItemDataCefWeb;
        }

        private void InitListener()
        {

        }

        private void RemoveListener()
        {

        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="parent"></param>
        public override void Create(GameObject parent)
        {
            // Setup errors are caught and logged below, and Play still runs afterwards with
            // whatever setup succeeded.
            base.Create(parent);
            try
            {
                CefHelper.CefHelper.InitializeCef();//初始化

                // Reuses a Root that already exists, otherwise creates one named CefWebItem.
                if (!Root)
                {
                    Root = new GameObject("CefWebItem");
                }
                Root.transform.SetParent(parent.transform);
                Root.transform.localPosition = Vector3.zero;
                Root.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                // Added only once, so calling Create again reuses the same component.
                if (_webComponent == null)
                {
                    _webComponent = Root.AddComponent<NdrWebUIComponent>();
                }
                _webComponent.SetColorSpace(ColorSpace.Linear);//设置cef色彩范围

                // Play removes this copy-data listener and adds it again, so each Play call adds
                // no extra copy; OnUrlResponse is registered only here.
                _webComponent.OnReceiveCopyData.AddListener(OnReceiveCopyData);
                _webComponent.OnUrlResponse.AddListener(OnUrlResponse);
                // Unity adds the Canvas that a GraphicRaycaster requires, so on a new Root the
                // Canvas lookup below finds that Canvas.
                _raycaster = Root.GetComponent<GraphicRaycaster>();
                if (!_raycaster)
                {
                    _raycaster = Root.AddComponent<GraphicRaycaster>();
                }

                GameObject selfObj = _webComponent.gameObject;
                if (selfObj != null)
                {
                    Canvas canvas = selfObj.GetComponent<Canvas>();
                    if (canvas == null)
                    {
                        canvas = selfObj.AddComponent<Canvas>();
                    }
                    // overrideSorting lets this Canvas use its own sorting order instead of
                    // inheriting the parent canvas's order.
                    canvas.overrideSorting = true;
                }
                BoxCollider boxCollider = selfObj.GetComponent<BoxCollider>();
                if (boxCollider == null)
                {
                    boxCollider = selfObj.AddComponent<BoxCollider>();
                }
                // The collider is kept at size zero, so it covers no volume.
                boxCollider.size = new Vector3(0, 0, 0);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            // Uses Data.Width and Data.Height as the render size.
            Play();
        }

        /// <summary>
        /// 保存场景时调用
        /// </summary>
        public override void SyncData()
        {
            // Copies the live transform back into Data before saving; rotation is stored as Euler
            // angles.
            base.SyncData();
            if (Root != null)
            {
                Transform trans = Root.transform;
                ItemCefWebData.LocalPosition = trans.localPosition;
                ItemCefWebData.LocalRotation = trans.localRotation.eulerAngles;
                ItemCefWebData.LocalScale = trans.localScale;
                // A Root made with new GameObject has a plain Transform, so Width and Height keep
                // their previous values unless Root carries a RectTransform.
                if (trans is RectTransform)
                {
                    ItemCefWebData.Width = (trans as RectTransform).rect.width;
                    ItemCefWebData.Height = (trans as RectTransform).rect.height;
                }
            }
        }

        public override void Destroy()
        {
            // Closes the page and removes the copy-data listener, then aborts any pending delay
            // thread, before Root is destroyed.
            Stop();
            ThreadDestroy();
            base.Destroy();
            UnityEngine.Object.Destroy(Root);
            RemoveListener();
        }

        public void Play()
        {
            // The float sizes are truncated, so a Width of 1280.7 renders at 1280.
            Play((int)this.Data.Width, (int)this.Data.Height);
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Play(int width, int height)
        {
            // Needs Root, which Create sets; the component is re-added here if it was never
            // created.
            if (_webComponent == null)
            {
                _webComponent = Root.AddComponent<NdrWebUIComponent>();
            }

            //设置挂载物体的rect
            if (Root.transform is RectTransform)
            {
                (Root.transform as RectTransform).sizeDelta = new Vector2(Data.Width, Data.Height);
            }

            _webComponent.OnReceiveCopyData.RemoveListener(OnReceiveCopyData);
            _webComponent.OnReceiveCopyData.AddListener(OnReceiveCopyData);

            // An empty URL opens nothing. This happens, for example, when CreateLotteryURL ran
            // while logged out.
            if (!string.IsNullOrEmpty(WebUrl))
            {
                _webComponent.OpenUrl(WebUrl, width, height, global::CEF.UrlType.KH);
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            ReleaseWebComponent();
        }

        public void OnEnterEditor()
        {
            ReleaseWebComponent();
        }

        public void OnEnterPlay()
        {
            Play();
        }

        /// <summary>
        /// Keeps the _webComponent reference and its OnUrlResponse listener, so a later Play or
        /// OnEnterPlay reopens the page on the same component.
        /// </summary>
        private void ReleaseWebComponent()
        {
            if (_webComponent != null)
            {
                _webComponent.OnReceiveCopyData.RemoveListener(OnReceiveCopyData);

                Debug.Log($"##Close NdrWebUIComponent");
                _webComponent.Close();
            }
        }

        /// <summary>
        /// An empty response is ignored for every message id, including 30005.
        /// </summary>
        private void OnReceiveCopyData(int msgId, string resp)
        {
            if (string.IsNullOrEmpty(resp))
            {
                return;
            }
            //抓取网页打印出来的log日志，log中包含了需要的数据
            if (msgId == 50004)
            {
                try
                {
                    Debug.Log($"## Uni Output ## cls:ItemPublicNum func:OnReceiveCopyData info:{resp}");
                    // resp must be a JSON object with an "info" field; if the field is missing,
                    // ToString on the null token throws, and the catch below logs it.
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(resp);
                    if (jsonObj != null)
                    {
                        //获取网页打印的Log，其中包含了需要的信息
                        string logContent = jsonObj["info"].ToString();
                        ProcessContent(logContent);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError($"## Uni Error ## cls:ItemPublicNum func:OnReceiveCopyData info:{ex.ToString()}");
                }
            }
            else if (msgId == 30005)
            {
                //关掉网页关掉光标问题
                OnCefLoadedThread();
                Debug.Log("func:OnCefLoadedThread info:");
            }
        }

        /// <summary>
        /// 网页在播放有可能会出现关闭光标以后报网页出异常的问题
        /// </summary>
        private void OnCefLoadedThread()
        {
            // Aborting the sleeping thread cancels its pending event. If 30005 arrives twice 400
            // ms apart, only one event fires, 1000 ms after the second message.
            if (_threadLoaded != null)
            {
                _threadLoaded.Abort();
            }
            _threadLoaded = new Thread(CefWebLoaded);
            // A background thread does not keep the process alive at exit.
            _threadLoaded.IsBackground = true;
            _threadLoaded.Start();
        }

        private void ThreadDestroy()
        {
            if (_threadLoaded != null)
            {
                _threadLoaded.Abort();
                _threadLoaded = null;
            }
        }

        /// <summary>
        /// Listeners of OnICLoadedEvent run on this worker thread, not on Unity's main thread.
        /// </summary>
        private void CefWebLoaded()
        {
            Thread.Sleep(1000);
            ItemCefModuleEvent.OnICLoadedEvent.Invoke(this);
        }

        private void ProcessContent(string content)
        {
            if (!string.IsNullOrEmpty(content) && OnReceiveContent != null)
            {
                OnReceiveContent.Invoke(content);
            }
        }

        /// <summary>
        /// url通道，有一些信息的请求需要url通道
        /// </summary>
        /// <param name="resp"></param>
        private void OnUrlResponse(UrlResponse resp)
        {
            // Once the page finishes loading, the component is asked for its text.
            if (resp.action == ResponseAct.FinishLoad)
            {
                GetPublicNumText();
            }
        }

        /// <summary>
        /// Changes only the CEF render size, not sizeDelta or Data; it needs _webComponent, which
        /// Create or Play sets.
        /// </summary>
        public void ChangeRenderSize(int width, int height)
        {
            Debug.Log(string.Format("change {0} size:{1},{2}", Root, width, height));
            _webComponent.ChangeRenderSize(width, height);
        }

        /// <summary>
        /// 抓取网页打印出来的log日志，log中包含了需要的数据
        /// </summary>
        private void GetPublicNumText()
        {
            if (_webComponent != null)
            {
                _webComponent.GetText();
            }
        }
    }

    /// <summary>
    /// The saved data of a word-card item; both toolPath and urlPath are needed before Play opens
    /// anything.
    /// </summary>
    public class ItemDataWordCard : BaseData
    {
        public string toolPath = string.Empty;
        public string urlPath = string.Empty;
    }

    /// <summary>
    /// Follows the same lifecycle as ItemCefWeb, but opens pages through OpenWordCard with a tool
    /// path, sets no color space, and delays its loaded event by 2000 ms.
    /// </summary>
    public class ItemCefWordCard : BaseInstance
    {
        /// <summary>
        /// Data must be an ItemDataWordCard; otherwise this is null, and WebUrl, ToolPath and
        /// SyncData throw.
        /// </summary>
        private ItemDataWordCard ItemWordCardData
        {
            get { return Data as ItemDataWordCard; }
        }

        public string WebUrl
        {
            get
            {
                return ItemWordCardData.urlPath;
            }
        }
        public string ToolPath
        {
            get
            {
                return ItemWordCardData.toolPath;
            }
        }

        [PriviZo.DataProvider.DataConvert.Regardless]
        private NdrWebUIComponent _webComponent = null;
        [PriviZo.DataProvider.DataConvert.Regardless]
        private string _speekId = string.Empty;
        [PriviZo.DataProvider.DataConvert.Regardless]
        private GraphicRaycaster _raycaster = null;
        public UnityAction<string> OnReceiveContent;
        /// <summary>
        /// The delay thread for message 30005; it is replaced and aborted the same way as in
        /// ItemCefWeb.
        /// </summary>
        private Thread _wcThreadLoaded = null;

        public ItemCefWordCard() : base()
        {
            Data = new ItemDataWordCard();
        }

        public ItemCefWordCard(BaseData data) : base()
        {
            // If data is not an ItemDataWordCard, the as-cast leaves Data null.
            Data = data as ItemDataWordCard;
        }

        private void InitListener()
        {

        }

        private void RemoveListener()
        {

        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="parent"></param>
        public override void Create(GameObject parent)
        {
            // Setup errors are caught and logged, and Play still runs afterwards.
            base.Create(parent);
            try
            {
                CefHelper.CefHelper.InitializeCef();//初始化

                if (!Root)
                {
                    Root = new GameObject("WordCardItem");
                }
                Root.transform.SetParent(parent.transform);
                Root.transform.localPosition = Vector3.zero;
                Root.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                if (_webComponent == null)
                {
                    _webComponent = Root.AddComponent<NdrWebUIComponent>();
                }

                // Play re-registers the copy-data listener each time it runs; OnUrlResponse is
                // registered only here.
                _webComponent.OnReceiveCopyData.AddListener(OnReceiveCopyData);
                _webComponent.OnUrlResponse.AddListener(OnUrlResponse);
                // On a new Root, Unity adds the Canvas that the GraphicRaycaster requires, and the
                // lookup below finds it.
                _raycaster = Root.GetComponent<GraphicRaycaster>();
                if (!_raycaster)
                {
                    _raycaster = Root.AddComponent<GraphicRaycaster>();
                }

                GameObject selfObj = _webComponent.gameObject;
                if (selfObj != null)
                {
                    Canvas canvas = selfObj.GetComponent<Canvas>();
                    if (canvas == null)
                    {
                        canvas = selfObj.AddComponent<Canvas>();
                    }
                    canvas.overrideSorting = true;
                }
                BoxCollider boxCollider = selfObj.GetComponent<BoxCollider>();
                if (boxCollider == null)
                {
                    boxCollider = selfObj.AddComponent<BoxCollider>();
                }
                boxCollider.size = new Vector3(0, 0, 0);
            }
            catch (Exception e)
            {
                Debug.LogError("--->" + e);
            }
            Play();
        }

        /// <summary>
        /// 保存场景时调用
        /// </summary>
        public override void SyncData()
        {
            base.SyncData();
            if (Root != null)
            {
                Transform trans = Root.transform;
                ItemWordCardData.LocalPosition = trans.localPosition;
                ItemWordCardData.LocalRotation = trans.localRotation.eulerAngles;
                ItemWordCardData.LocalScale = trans.localScale;
                // Width and Height are saved only when Root has a RectTransform.
                if (trans is RectTransform)
                {
                    ItemWordCardData.Width = (trans as RectTransform).rect.width;
                    ItemWordCardData.Height = (trans as RectTransform).rect.height;
                }
            }
        }

        public override void Destroy()
        {
            // Runs base.Destroy first, then aborts any pending delay thread, then destroys Root.
            base.Destroy();
            WCThreadDestroy();

            UnityEngine.Object.Destroy(Root);
            RemoveListener();
        }

        public void Play()
        {
            // The float sizes are truncated to whole pixels.
            Play((int)this.Data.Width, (int)this.Data.Height);
        }

        /// <summary>
        /// 开始
        /// </summary>
        public void Play(int width, int height)
        {
            // Needs Root, which Create sets.
            if (_webComponent == null)
            {
                _webComponent = Root.AddComponent<NdrWebUIComponent>();
            }

            //设置挂载物体的rect
            if (Root.transform is RectTransform)
            {
                (Root.transform as RectTransform).sizeDelta = new Vector2(Data.Width, Data.Height);
            }

            _webComponent.OnReceiveCopyData.RemoveListener(OnReceiveCopyData);
            _webComponent.OnReceiveCopyData.AddListener(OnReceiveCopyData);

            // Nothing opens unless both the URL and the tool path are non-empty.
            if (!string.IsNullOrEmpty(WebUrl) && !string.IsNullOrEmpty(ToolPath))
            {
                _webComponent.OpenWordCard(ToolPath, WebUrl, width, height);
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            ReleaseWebComponent();
        }

        public void OnEnterEditor()
        {
            ReleaseWebComponent();
        }

        public void OnEnterPlay()
        {
            Play();
        }

        /// <summary>
        /// Keeps the component reference, so OnEnterPlay can reopen the page on it.
        /// </summary>
        private void ReleaseWebComponent()
        {
            if (_webComponent != null)
            {
                _webComponent.OnReceiveCopyData.RemoveListener(OnReceiveCopyData);
                _webComponent.Close();
            }
        }

        private void OnReceiveCopyData(int msgId, string resp)
        {
            if (string.IsNullOrEmpty(resp))
            {
                return;
            }
            //抓取网页打印出来的log日志，log中包含了需要的数据
            if (msgId == 50004)
            {
                try
                {
                    Debug.LogError($"## Uni Output ## cls:ItemPublicNum func:OnReceiveCopyData info:{resp}");

                    // A response without an "info" field makes ToString throw, and the catch logs
                    // it.
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(resp);
                    if (jsonObj != null)
                    {
                        //获取网页打印的Log，其中包含了需要的信息
                        string logContent = jsonObj["info"].ToString();
                        ProcessContent(logContent);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError($"## Uni Error ## cls:ItemPublicNum func:OnReceiveCopyData info:{ex.ToString()}");
                }
            }
            else if (msgId == 30005)
            {
                //关掉网页关掉光标问题
                OnWCCefLoadedThread();
                Debug.Log($"func:OnCefLoadedThread WrodCard:");
            }
        }

        /// <summary>
        /// 网页在播放有可能会出现关闭光标以后报网页出异常的问题
        /// </summary>
        private void OnWCCefLoadedThread()
        {
            // Restarting the thread cancels the earlier pending event. If 30005 arrives twice 1500
            // ms apart, one event fires 2000 ms after the second message.
            if (_wcThreadLoaded != null)
            {
                _wcThreadLoaded.Abort();
            }
            _wcThreadLoaded = new Thread(WCCefWebLoaded);
            _wcThreadLoaded.IsBackground = true;
            _wcThreadLoaded.Start();
        }

        private void WCThreadDestroy()
        {
            if (_wcThreadLoaded != null)
            {
                _wcThreadLoaded.Abort();
                _wcThreadLoaded = null;
            }
        }

        /// <summary>
        /// Listeners of OnICWordCardLoadedEvent run on this worker thread, not on Unity's main
        /// thread.
        /// </summary>
        private void WCCefWebLoaded()
        {
            Thread.Sleep(2000);
            ItemCefModuleEvent.OnICWordCardLoadedEvent.Invoke(this);

        }

        private void ProcessContent(string content)
        {
            if (!string.IsNullOrEmpty(content) && OnReceiveContent != null)
            {
                OnReceiveContent.Invoke(content);
            }
        }

        /// <summary>
        /// url通道，有一些信息的请求需要url通道
        /// </summary>
        /// <param name="resp"></param>
        private void OnUrlResponse(UrlResponse resp)
        {
            // On FinishLoad the component is asked for the page text.
            if (resp.action == ResponseAct.FinishLoad)
            {
                GetPublicNumText();
            }
        }

        /// <summary>
        /// Changes only the CEF render size; it needs _webComponent to exist.
        /// </summary>
        public void ChangeRenderSize(int width, int height)
        {
            Debug.Log(string.Format("change {0} size:{1},{2}", Root, width, height));
            _webComponent.ChangeRenderSize(width, height);
        }

        /// <summary>
        /// 抓取网页打印出来的log日志，log中包含了需要的数据
        /// </summary>
        private void GetPublicNumText()
        {
            if (_webComponent != null)
            {
                _webComponent.GetText();
            }

        }
    }
}
