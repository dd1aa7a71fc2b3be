/*
 * A paged guide dialog that walks through a list of feature pages and floats a callout panel next
 * to the matching toolbar control. SetData resets to the first page, and ShowFeature fills in the
 * counter, the localized text and the video. ShowFeature also builds a per-frame _adaptAction that
 * Update runs to find the target RectTransform and move the panel onto it. Targets arrive as
 * answers to RequestRectTransformEvent and are cached in the fields the callback fills. Editor
 * state changes show or hide the whole dialog, and the dialog raises onSkip or onComplete after
 * closing itself.
 */
using System;
using System.Collections.Generic;
using GestureFX;
using SylaTec;
using SyteNia;
using ND.PPT.MediaPlayer;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/CoreFeatureGuide.ab")]
    internal class CoreFeatureGuide : DlgBase
    {
        /// <summary>
        /// These constants are compared against CoreFeatureData.title in ShowFeature's switch, and
        /// each one selects which cached target pair the panel follows.
        /// </summary>
        private const string Theme = "主题场景";
        private const string TransitionEffect = "转场特效";
        private const string ForegroundDecoration = "前景装饰";
        private const string DisplayBoard = "PPT展板";
        private const string OpeningAndEndingAnimation = "开场结尾动画";

        /// <summary>
        /// Raised after CloseSelf when the user skips part-way; onComplete is raised after
        /// CloseSelf from the last page's complete button.
        /// </summary>
        public event Action onSkip;
        public event Action onComplete;

        private RectTransform _guidePanel;
        private RectTransform _effectPanel;

        private Button _nextBtn;
        private Button _skipBtn;
        private Button _completeBtn;

        private Text _title;
        private MultiLanguageHelper _detail;

        /// <summary>
        /// Zero-based index into _datas of the page on screen; SetData resets it and OnNext
        /// advances it.
        /// </summary>
        private int _curIndex;
        private List<CoreFeatureData> _datas;

        private int _totalCount
        {
            get { return this._datas == null ? 0 : this._datas.Count; }
        }

        private PPTMediaPlayerWarp _pptMediaPlayerWarp;

        /// <summary>
        /// Targets found on the StartMenuBar view, filled by RequestRectTransformEventCallback;
        /// they are preferred over the InsertMenuBar ones below when both are active.
        /// </summary>
        private RectTransform _startThemeTrans;
        private RectTransform _startEffectTrans;
        private RectTransform _startForDecTrans;
        private RectTransform _startOpAnimTrans;

        private RectTransform _insertThemeTrans;
        private RectTransform _insertEffectTrans;
        private RectTransform _insertForDecTrans;
        private RectTransform _insertOpAnimTrans;
        /// <summary>
        /// The display board has a single target with no menu-bar variant, so its callback branch
        /// ignores viewType.
        /// </summary>
        private RectTransform _disBoardTrans;


        /// <summary>
        /// Rebuilt by each ShowFeature call and run every frame by Update: first the target lookup
        /// for the current page, then the positioning step; null when no page or an unsupported
        /// page is shown.
        /// </summary>
        private Action _adaptAction;

        /// <summary>
        /// Takes the page list and shows page 0 right away, so it must be called after OnEnter has
        /// bound the UI and the video wrapper.
        /// </summary>
        public void SetData(List<CoreFeatureData> datas)
        {
            this._datas = datas;
            this._curIndex = 0;
            this.ShowFeature(this._curIndex);
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // All child lookups below rely on the prefab's fixed hierarchy under GuidePanel; a
            // renamed child makes Find return null and the following GetComponent call throw.
            this._guidePanel = this.transform.Find("GuidePanel") as RectTransform;

            this._title = this._guidePanel.Find("Title").GetComponent<Text>();
            this._detail = this._guidePanel.Find("Detail").GetComponent<MultiLanguageHelper>();
            this._nextBtn = this._guidePanel.Find("NextBtn").GetComponent<Button>();
            this._skipBtn = this._guidePanel.Find("SkipBtn").GetComponent<Button>();
            this._completeBtn = this._guidePanel.Find("CompleteBtn").GetComponent<Button>();

            this._nextBtn.onClick.AddListener(OnNext);
            this._skipBtn.onClick.AddListener(OnSkip);
            this._completeBtn.onClick.AddListener(OpenEndingGuide);

            this._effectPanel = this._guidePanel.Find("EffectPanel") as RectTransform;

            {
                // Both effect animations loop indefinitely inside _effectPanel, which
                // ShowFeature's positioning step centres on the target control.
                var flinkerCoil = this._effectPanel.Find("FlickerCoil").AddComponent<SequenceFrameAnimation>();
                flinkerCoil.Loop = true;
                flinkerCoil.SetNativeSize = false;
                flinkerCoil.Init(GuideEffectManager.Instance.GetFlickerCoilPath());
            }
            {
                var arrow = this._effectPanel.Find("Arrow").AddComponent<SequenceFrameAnimation>();
                arrow.Loop = true;
                arrow.SetNativeSize = false;
                arrow.Init(GuideEffectManager.Instance.GetArrowPath());
            }

            {
                this._pptMediaPlayerWarp = new PPTMediaPlayerWarp(this._guidePanel.Find("Video").GetComponent<PPTMediaPlayer>());
                this._pptMediaPlayerWarp.OnMovieReady.AddListener(OnMovieReady);
            }

            // The panel starts at zero scale so nothing shows until the per-frame step finds an
            // active target and scales it to one.
            this._guidePanel.localScale = Vector3.zero;

            // Answers to the RectTransform request that GetRectTransform dispatches come back
            // through this listener; OnExit removes it.
            EventBus.Instance.AddListener<RequestRectTransformEvent>(RequestRectTransformEvent.Answer
                , RequestRectTransformEventCallback);

            // Subscribed here and unsubscribed in OnExit, so state changes toggle the dialog only
            // while it is entered.
            PPTStateManager.Instance.OnStateTransitionChanged += this.OnStateTransitionEvent;
        }

        protected override void OnExit()
        {
            base.OnExit();
            
            this._pptMediaPlayerWarp.OnMovieReady.RemoveListener(OnMovieReady);
            this._pptMediaPlayerWarp.Dispose();

            EventBus.Instance.RemoveListener<RequestRectTransformEvent>(RequestRectTransformEvent.Answer
                , RequestRectTransformEventCallback);

            PPTStateManager.Instance.OnStateTransitionChanged -= this.OnStateTransitionEvent;
        }

        /// <summary>
        /// Unity calls this once per frame, which is what keeps the panel attached to a moving or
        /// late-appearing target.
        /// </summary>
        private void Update()
        {
            this._adaptAction?.Invoke();
        }

        /// <summary>
        /// ShowFeature only calls Load; this handler is where Play is called once the wrapper
        /// raises OnMovieReady.
        /// </summary>
        private void OnMovieReady()
        {
            this._pptMediaPlayerWarp.Play();
        }

        /// <summary>
        /// Stores each answered RectTransform in the field for its feature and source view; answers
        /// from any other viewType are ignored, and a later answer overwrites an earlier one.
        /// </summary>
        private void RequestRectTransformEventCallback(RequestRectTransformEvent e)
        {
            if (e.rectTransformType == RequestRectTransformEvent.RectTransformType.Theme)
            {
                if (e.viewType == typeof(StartMenuBar))
                {
                    this._startThemeTrans = e.rectTransform;
                }
                else if (e.viewType == typeof(InsertMenuBar))
                {
                    this._insertThemeTrans = e.rectTransform;
                }
            }
            else if (e.rectTransformType == RequestRectTransformEvent.RectTransformType.TransitionEffect)
            {
                if (e.viewType == typeof(StartMenuBar))
                {
                    this._startEffectTrans = e.rectTransform;
                }
                else if (e.viewType == typeof(InsertMenuBar))
                {
                    this._insertEffectTrans = e.rectTransform;
                }
            }
            else if (e.rectTransformType == RequestRectTransformEvent.RectTransformType.ForegroundDecoration)
            {
                if (e.viewType == typeof(StartMenuBar))
                {
                    this._startForDecTrans = e.rectTransform;
                }
                else if (e.viewType == typeof(InsertMenuBar))
                {
                    this._insertForDecTrans = e.rectTransform;
                }
            }
            else if (e.rectTransformType == RequestRectTransformEvent.RectTransformType.DisplayBoard)
            {
                this._disBoardTrans = e.rectTransform;
            }
            else if (e.rectTransformType == RequestRectTransformEvent.RectTransformType.OpeningAndEndingAnimation)
            {
                if (e.viewType == typeof(StartMenuBar))
                {
                    this._startOpAnimTrans = e.rectTransform;
                }
                else if (e.viewType == typeof(InsertMenuBar))
                {
                    this._insertOpAnimTrans = e.rectTransform;
                }
            }
        }

        /// <summary>
        /// The dialog and its video are visible only in the ModelEditing state; every other state,
        /// listed or not, hides the object and stops playback.
        /// </summary>
        private void OnStateTransitionEvent(object sender, StateTransitionEventArgs e)
        {
            switch (e.CurState)
            {
                case FSMStateEnum.DefaultAndView:
                case FSMStateEnum.HardwearNotSupported:
                    this.gameObject.SetActive(false);
                    this._pptMediaPlayerWarp.Stop();
                    break;
                case FSMStateEnum.ModelEditing:
                    this.gameObject.SetActive(true);
                    this._pptMediaPlayerWarp.Play();
                    break;
                default:
                    this.gameObject.SetActive(false);
                    this._pptMediaPlayerWarp.Stop();
                    break;
            }
        }

        /// <summary>
        /// On the last page only the complete button is shown, and otherwise next and skip are
        /// shown. Example with 7 pages: page 6 hides next and skip, while page 2 shows them and
        /// sets the counter to "3/7".
        /// </summary>
        private void ShowFeature(int page)
        {
            if (page == this._totalCount - 1)
            {
                this._nextBtn?.gameObject.SetActive(false);
                this._skipBtn?.gameObject.SetActive(false);
                this._completeBtn?.gameObject.SetActive(true);
            }
            else
            {
                this._nextBtn?.gameObject.SetActive(true);
                this._skipBtn?.gameObject.SetActive(true);
                this._completeBtn?.gameObject.SetActive(false);
            }

            var data = this._datas[page];

            //1/7
            this._title.text = (page + 1) + "/" + this._totalCount;

            //文本说明
            this._detail.UpdateLanguageKey(data.detail);

            // A page without a video stops whatever was playing, so the previous page's clip does
            // not carry over.
            if (string.IsNullOrEmpty(data.video))
            {
                this._pptMediaPlayerWarp.Stop();
            }
            else
            {
                string clipPath;
                // Video paths in the data are relative to the StreamingAssets folder.
                clipPath = System.IO.Path.Combine(Application.streamingAssetsPath, data.video);

                this._pptMediaPlayerWarp.Load(clipPath);
            }

            // Clears the previous page's per-frame work before the new page's lookup is assigned.
            this._adaptAction = null;
            
            // Captured by both lambdas: the lookup lambda writes it and the positioning lambda
            // added below reads it in the same frame, so the lookup must be assigned before the +=
            // further down.
            RectTransform targetTransform = null;

            switch (data.title)
            {
                case Theme:
                {
                    // A pivot of (1,1) puts the panel's top-right corner at the anchor point
                    // computed below, so the panel hangs below and to the left of it.
                    this._guidePanel.pivot = Vector2.one;
                    this._adaptAction = () =>
                    {
                        targetTransform = this.GetRectTransform(this._startThemeTrans,
                            this._insertThemeTrans, out var reGet);

                        // When neither target was active, GetRectTransform has just dispatched a
                        // request; a second call lets an answer handled during that dispatch be
                        // used this frame, and otherwise the next frame retries.
                        if (reGet)
                        {
                            targetTransform = this.GetRectTransform(this._startThemeTrans,
                                this._insertThemeTrans, out reGet);
                        }
                    };
                }
                    break;
                case TransitionEffect:
                {
                    this._guidePanel.pivot = Vector2.one;
                    this._adaptAction = () =>
                    {
                        targetTransform = this.GetRectTransform(this._startEffectTrans,
                            this._insertEffectTrans, out var reGet);

                        if (reGet)
                        {
                            targetTransform = this.GetRectTransform(this._startEffectTrans,
                                this._insertEffectTrans, out reGet);
                        }
                    };
                }
                    break;
                case ForegroundDecoration:
                {
                    this._guidePanel.pivot = Vector2.one;
                    this._adaptAction = () =>
                    {
                        targetTransform = this.GetRectTransform(this._startForDecTrans,
                            this._insertForDecTrans, out var reGet);

                        if (reGet)
                        {
                            targetTransform = this.GetRectTransform(this._startForDecTrans,
                                this._insertForDecTrans, out reGet);
                        }
                    };
                }
                    break;
                case DisplayBoard:
                {
                    // The display board is looked up every frame like the toolbar buttons, so
                    // targetTransform picks up the rect once its answer arrives.
                    this._guidePanel.pivot = new Vector2(0f, 1f);
                    this._adaptAction = () =>
                    {
                        targetTransform = this.GetRectTransform(this._disBoardTrans, null,
                            out var reGet);

                        if (reGet)
                        {
                            targetTransform = this.GetRectTransform(this._disBoardTrans, null,
                                out reGet);
                        }
                    };
                }
                    break;
                case OpeningAndEndingAnimation:
                {
                    this._guidePanel.pivot = Vector2.one;
                    this._adaptAction = () =>
                    {
                        targetTransform = this.GetRectTransform(this._startOpAnimTrans,
                            this._insertOpAnimTrans, out var reGet);

                        if (reGet)
                        {
                            targetTransform = this.GetRectTransform(this._startOpAnimTrans,
                                this._insertOpAnimTrans, out reGet);
                        }
                    };
                }
                    break;
                // An unknown title closes the dialog and returns before the positioning step is
                // added, so _adaptAction stays null.
                default:
                    Debug.LogError("暂不支持的引导");
                    this.CloseSelf();
                    return;
            }

            // Local to this call, so each page starts with no cached position and positions the
            // panel on its first visible frame.
            Vector3? lastPosition = null;
            {
                this._adaptAction += () =>
                {
                    if (targetTransform != null && targetTransform.gameObject.activeInHierarchy)
                    {
                        // Scale is restored before the position check, so a target that was hidden
                        // and returns to the same spot is shown again without being repositioned.
                        this._guidePanel.localScale = Vector3.one;

                        // Skips the screen-to-world conversions on frames where the target has not
                        // moved.
                        if (lastPosition == targetTransform.position)
                            return;

                        lastPosition = targetTransform.position;

                        Vector3 screenPos1 = targetTransform.GetScreenPosByPivot(Vector2.zero, CameraManager.UICamera);
                        // Anchor is the target's (0,0)-pivot screen point moved right by its width
                        // and down 50 screen units. Example: a target with that point at (100,
                        // 600) and width 80 gives (180, 550).
                        this._guidePanel.position = CameraManager.UICamera.ScreenToWorldPoint(
                            screenPos1 + new Vector3(targetTransform.rect.width, -50f, 0f));

                        Vector3 screenPos2 = targetTransform.GetScreenPosByPivot(new Vector2(0.5f, 0.5f), CameraManager.UICamera);
                        this._effectPanel.position = CameraManager.UICamera.ScreenToWorldPoint(screenPos2);
                    }
                    else
                    {
                        this._guidePanel.localScale = Vector3.zero;
                    }
                };
            }
        }

        /// <summary>
        /// Returns trans1 if it exists and is active in the hierarchy, else trans2 under the same
        /// test, else null; the null case also broadcasts a Request event and sets reGet so the
        /// caller can look again.
        /// </summary>
        private RectTransform GetRectTransform(RectTransform trans1, RectTransform trans2, out bool reGet)
        {
            reGet = false;
            
            RectTransform result = null;
            
            if (trans1 != null && trans1.gameObject.activeInHierarchy)
            {
                result = trans1;
            }
            else if (trans2 != null && trans2.gameObject.activeInHierarchy)
            {
                result = trans2;
            }

            if (result == null)
            {
                EventBus.Instance.DispatchEvent(new RequestRectTransformEvent(RequestRectTransformEvent.Request));
                reGet = true;
            }

            return result;
        }

        /// <summary>
        /// The skip statistic is recorded with the current page's title before the dialog closes.
        /// </summary>
        private void OnSkip()
        {
            GuideStatisticMgr.Instance.CoreFeatureSkipBtn(this._datas[this._curIndex].title);
            
            this.CloseSelf();
            this.onSkip?.Invoke();
        }

        private void OpenEndingGuide()
        {
            this.CloseSelf();
            this.onComplete?.Invoke();
        }

        /// <summary>
        /// Throws if the index is not below the page count; otherwise it advances, records the
        /// statistic with the new page's title and shows that page.
        /// </summary>
        private void OnNext()
        {
            if (!(this._curIndex < this._totalCount))
                throw new Exception(
                    $"Page Exception,_nextPage:{this._curIndex + 1},_totalCount:{this._totalCount}");

            ++this._curIndex;

            GuideStatisticMgr.Instance.CoreFeatureNextBtn(this._datas[this._curIndex].title);
            this.ShowFeature(this._curIndex);
        }
    }
}
