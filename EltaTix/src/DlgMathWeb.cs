/*
 * Hosts a formula editor web page in a dialog and turns the page's replies into inserted or
 * updated formula items. OnEnter adds a web view to the WebContent child, routes its messages to
 * OnReceiveCopyData, initializes Cef and subscribes to state changes. InitWeb loads the page and
 * stores a formula, and that formula is sent once the page reports message 30005. An InsertFormula
 * event saves the returned image to a new file and adds it, or refreshes the selected item, then
 * closes the dialog. OnExit unsubscribes, resets the cursor and closes the web view.
 */
using System;
using SylaTec;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvvoTix.CefHelper;
using UniRx;
using UnityEngine;

namespace EltaTix
{
    [UIResInfo(
        ResPath = "ThirdPlugins/3DPPTEditor/dlgmathweb.ab",
        ResName = "DlgMathWeb.prefab"
    )]
    
    public class DlgMathWeb : DlgModelBase
    {
        [TransformBind("WebContent", typeof(RectTransform))]
        private RectTransform _webContentTr;

        private NdrWebUIComponent _webComponent;
        private GameObject _webContent;
        private string _formula;
        
        
        protected override void OnEnter()
        {
            base.OnEnter();
            UiBind.AutoSetField(this, transform);
            
            _webContent = transform.Find("WebContent").gameObject;
            if (_webContent != null)
            {
                // The web view is created at runtime on the WebContent child and set to linear
                // color space. Every message it sends back arrives in OnReceiveCopyData.
                _webComponent = _webContent.AddComponent<NdrWebUIComponent>();
                _webComponent.SetColorSpace(ColorSpace.Linear);
                _webComponent.OnReceiveCopyData.AddListener(OnReceiveCopyData);
            }
            
            CefHelper.InitializeCef();
            // Subscribed here and removed again in OnExit, so state changes stop reaching a closed
            // dialog.
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
        }

        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Closing depends on the state being left, PreState, not the new one. Leaving
            // SLIDE_SHOW closes the dialog.
            if (e.PreState == FSMStateEnum.SLIDE_SHOW)
            {
                UIManager.Instance.Close(this);
            }
        }

        /// <summary>
        /// 初始化web组件
        /// </summary>
        /// <param name="formula"></param>
        public void InitWeb(string formula="")
        {
            // The page is loaded from the formula folder beside the application's data folder, at
            // the WebContent rect's size truncated to whole pixels. The formula is only stored
            // here and is sent later, when the page reports message 30005.
            if (_webContentTr != null)
            {
                string url = $"file:///{Application.dataPath}/../CefTools/formula/index.html";
                _webComponent.OpenUrl(url,(int)_webContentTr.rect.width, (int)_webContentTr.rect.height, CEF.UrlType.KH);
                LogHelper.Log("## InitWeb: "+url);
            }
            _formula = formula;
        }

        /// <summary>
        /// 加载完成后调用设置公式
        /// </summary>
        /// <param name="formula"></param>
        public void SetFormula(string formula)
        {
            // The formula goes out on a half-second timer. JSON-serializing it yields a quoted,
            // escaped JavaScript string literal, so a"b becomes "a\"b" and reaches
            // window.SetFormula intact.
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
            {
                if (_webComponent != null)
                {
                    var js = $"window.SetFormula({JsonConvert.SerializeObject(formula)})";
                    _webComponent.ExecuteJs(js);
                }
            });
        }
        
        private void OnReceiveCopyData(int msgId, string resp)
        {
            // Empty replies and message 1025 are dropped before any other handling.
            if (string.IsNullOrEmpty(resp)) return;
            if (msgId == 1025) return;

            if (msgId == 30005)
            {
                if (!string.IsNullOrEmpty(_formula))
                {
                    SetFormula(_formula);
                }
                return;
            }

            if (msgId == 40001)
            {
                try
                {
                    // The reply is JSON holding eventName and eventData. For InsertFormula,
                    // eventData is itself a JSON string and is parsed a second time.
                    var resp_jobj = JsonConvert.DeserializeObject<JObject>(resp);
                    if (resp_jobj != null)
                    {
                        string eventName = resp_jobj["eventName"].ToString();
                        string eventData = resp_jobj["eventData"].ToString();
                        if (eventName.Equals("CloseWnd"))
                        {
                            UIManager.Instance.Close(this);
                        }
                        else if (eventName.Equals("InsertFormula"))
                        {
                            var resp_event_data = JsonConvert.DeserializeObject<JObject>(eventData);
                            if (resp_event_data != null)
                            {
                                string formula = resp_event_data["formula"].ToString();
                                string formula_img = resp_event_data["formula_img"].ToString();
                                // formula_empty arrives as text and is read with
                                // Convert.ToBoolean, so "true" or "True" selects the placeholder
                                // branch.
                                bool formula_empty = Convert.ToBoolean(resp_event_data["formula_empty"].ToString());
                
                                // Whether an item is selected decides between refreshing that item
                                // and inserting a new one, in both the filled and the empty
                                // branch.
                                bool IsExistSelectItem = new InsertItemMath().IsExistSelectItem();

                                if (!formula_empty)
                                {
                                    // Each filled formula gets a new file path, and the decoded
                                    // image is written there before the item is inserted or
                                    // refreshed.
                                    string mathFile = MathDataMgr.GetMathFile();
                                    MathTools.GetImageFromBase64(mathFile, formula_img);

                                    if (IsExistSelectItem)
                                    {
                                        new InsertItemMath().ReflushMathItem(mathFile, formula);
                                    }
                                    else
                                    {
                                        new InsertItemMath().InsertMath(mathFile, formula);
                                    }
                                }
                                else
                                {
                                    if (IsExistSelectItem)
                                    {
                                        ReflushDefaultMath();
                                    }
                                    else
                                    {
                                        InsertDefaultMath(); 
                                    }                    
                                }

                                // The dialog closes only after InsertFormula data has parsed. Any
                                // exception in this block is logged and leaves the dialog open.
                                UIManager.Instance.Close(this);
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("## Uni Error ## cls:DlgMathWeb func:OnReceiveCopyData info:" + e.ToString());
                }
            }
        }
       

        protected override void OnExit()
        {
            base.OnExit();    
            PPTStateManager.Instance.OnStateTransitionChanged-= OnStateTransition;       
            UIManager.Instance.Close(this);
            // Restores the default system cursor, then shuts the web view if one was created.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            
            if(_webComponent)
                _webComponent.Close();
            
        }

        //点击后插入默认的公式
        public void InsertDefaultMath()
        {
            // Renders a fixed placeholder text to a fresh image file and inserts it as a new item
            // with an empty formula string.
            string defaultText = "在此处键入公式"; 
                
            string fileName = MathDataMgr.GetMathFile();
            MathTools.CreateTextImage(fileName,defaultText);
            new InsertItemMath().InsertMath(fileName, "");
        }

        //双击鼠标编辑激活中的公式
        public void ReflushDefaultMath()
        { 
            // Same placeholder image as InsertDefaultMath, but applied to the selected item
            // instead of adding a new one.
            string defaultText = "在此处键入公式";
                
            string fileName = MathDataMgr.GetMathFile();
            MathTools.CreateTextImage(fileName,defaultText);
            new InsertItemMath().ReflushMathItem(fileName, "");
        }
    }
}
