/*
 * A Unity modal dialog for browsing scene entries, filtering them by tag or search text,
 * previewing the selected entry as a video or as a list of images, and then downloading or
 * applying it. OnEnter finds the child controls, attaches helper components and subscribes to
 * events on several singletons. OnExit removes the same subscriptions and disposes the media
 * player. A selection change goes through ShowPreview, which calls SwitchButton and RefreshUI to
 * decide which buttons, placeholders, player and image list are visible. The progress bar is
 * shared by scene loading and asset downloading, coordinated through three flags that Update, the
 * controller callbacks and the WaitForClose coroutine read and change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using ND.PPT.MediaPlayer;
using PRIRAVEXCommon;
using NdWebPlugin;
using SylaTec;
using PriviZo.Statistic;
using SmashPlayer.Src.Core.Video;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;
using UnityEngine.UI;
using GarreLor;
using Slider = UnityEngine.UI.Slider;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgscenepreview.ab")]
    public class DlgScenePreview : DlgModelBase, IModal
    {
        /// <summary>
        /// Which preview tab is active; ShowPreview and RefreshUI branch on it. It starts as Scene
        /// to match the preview toggle that OnEnter switches on.
        /// </summary>
        private PreviewStatus _status = PreviewStatus.Scene;

        private ScenePreviewTagBar _tagBar = null;
        private InputField _searchInputField = null;
        private Button _clear;
        private Toggle _previewToggle = null;
        private Toggle _imageToggle = null;
        private Button _applyBtn = null;
        private Button _downloadBtn = null;
        private Slider _slider = null;
        private GameObject _maskGO = null;
        private GameObject _noResGO = null;
        private GameObject _offlineGO = null;
        private Button _playBtn = null;
        private Slider _progressSlider = null;
        private UIRatioFix _imageBgFix;
        private PPTMediaPlayerWarp _pptMediaPlayerWarp = null;
        private GameObject _videoBg = null;
        private ScenePreviewList _scenePreviewList = null;
        private SceneImageList _sceneImageList = null;
        /// <summary>
        /// Sort order passed to SortPreviewDatas on every list rebuild; SetEnterType replaces it.
        /// </summary>
        private ScenePreviewDataManager.PreviewDataSortType _previewDataSortType = ScenePreviewDataManager.PreviewDataSortType.Local;
        /// <summary>
        /// Last list mode used; OnSearchClear only re-runs the list when this is Search.
        /// </summary>
        private ScenePreviewList.ShowStatus _showStatus = ScenePreviewList.ShowStatus.All;

        /// <summary>
        /// True while an asset bundle download runs; Update polls its progress only while no scene
        /// load is active.
        /// </summary>
        private bool _isDownloading = false;
        /// <summary>
        /// True from the moment Apply starts a load (or OnEnter finds one running) until
        /// WaitForClose ends it.
        /// </summary>
        private bool _isLoading = false;
        /// <summary>
        /// True while the scene controller reports load progress below 1; this pauses the timed
        /// easing in Update and switches the tip text to the download message.
        /// </summary>
        private bool _isLoadingNewAsset = false;

        /// <summary>
        /// Window in seconds inside which Update eases the bar toward 0.6 while a load is waiting.
        /// </summary>
        private float _loadingMinTime = 3f;
        private float _loadingMaxTime = 18f;

        /// <summary>
        /// Seconds counted by Update during a load. Reset to 0 when a load starts or a new-asset
        /// phase ends, and set to the maximum on completion so the easing stops.
        /// </summary>
        private float _startLoadingTime;
        /// <summary>
        /// Set by ShowPreview and consumed by the next Update, so the player loads the video one
        /// frame after the selection change.
        /// </summary>
        private bool _loadVideo = false;
        private string _videoPath;

        /// <summary>
        /// Set only when Apply starts a load; WaitForClose then closes the dialog instead of just
        /// hiding the bar.
        /// </summary>
        private bool _isLoadCompletedColseDlg;

        /// <summary>
        /// Last value given to RefreshUI, replayed on network changes, cover downloads and the
        /// offline refresh link.
        /// </summary>
        private bool _hasPreviewRes;

        protected override void OnEnter()
        {
            base.OnEnter();

            TransformHelper.FindComponent<Button>(transform, "Top/Close", OnClose);
            _searchInputField = TransformHelper.FindComponent<InputField>(transform, "Top/Search/InputField");
            _searchInputField.onEndEdit.AddListener(OnEndEdit);
            _searchInputField.onValueChanged.AddListener(OnValueChangeEvent);
            // Limits the search text to 50 characters, counted by Unicode split; the check runs on
            // every value change through the listener added below.
            var limit = _searchInputField.transform.AddComponent<LimitInputFieldLength>();
            limit.input = _searchInputField;
            limit.m_SplitType = LimitInputFieldLength.SplitType.Unicode;
            limit.CharacterLimit = 50;
            _searchInputField.onValueChanged.AddListener((arg0 => limit.Check()));
            TransformHelper.FindComponent<Button>(transform, "Top/Search/Button", OnSearch);
            _clear =  TransformHelper.FindComponent<Button>(transform, "Top/Search/BtnClear", OnSearchClear);
            // Hidden until text is typed; OnValueChangeEvent toggles it from then on.
            _clear.gameObject.SetActive(false);

            _tagBar = transform.Find("Top/TagBar").AddComponent<ScenePreviewTagBar>();
            _tagBar.OnSelectTag += OnSelectTagEvent;

            _progressSlider = TransformHelper.FindComponent<Slider>(transform, "Bottom/Loading");
            _previewToggle = TransformHelper.FindComponent<Toggle>(transform, "Bottom/PreviewBtn", OnPreviewClickedEvent);
            _imageToggle = TransformHelper.FindComponent<Toggle>(transform, "Bottom/ImageBtn", OnImageClickedEvent);
            _applyBtn = TransformHelper.FindComponent<Button>(transform, "Bottom/ApplyBtn", OnApplyClickedEvent);
            _downloadBtn = TransformHelper.FindComponent<Button>(transform, "Bottom/DownloadBtn", OnDownloadClickedEvent);
            // SwitchButton later decides whether the download button or the apply button is shown.
            _downloadBtn.gameObject.SetActive(false);

            _sceneImageList = transform.Find("Preview/ImageList").AddComponent<SceneImageList>();
            _scenePreviewList = transform.Find("Scroll View").AddComponent<ScenePreviewList>();

            _pptMediaPlayerWarp = new PPTMediaPlayerWarp(transform.Find("Preview/Video").GetComponent<PPTMediaPlayer>());
            _videoBg = transform.Find("Preview/Video/Bg").gameObject;
            _slider = TransformHelper.FindComponent<Slider>(transform.transform, "Preview/Slider");
            _playBtn = TransformHelper.FindComponent<Button>(transform, "Preview/Mask/Play", OnPlay);
            _maskGO = transform.Find("Preview/Mask").gameObject;

            _imageBgFix = transform.Find("Preview/ImageBg").AddComponent<UIRatioFix>();
            _imageBgFix.SetFixType(UIRatioFixType.Min);
            // The cover background is fitted with the Min mode relative to its parent's rect,
            // using the texture size that RefreshUI sets.
            _imageBgFix.changedRectTrans = _imageBgFix.transform.parent.GetComponent<RectTransform>();

            _noResGO = transform.Find("Preview/NoRes").gameObject;
            _offlineGO = transform.Find("Preview/Offline").gameObject;
            // Clicking the link in the offline panel re-runs RefreshUI, which retries the cover
            // fetch.
            _offlineGO.GetComponentInChildren<LinkImageText>().onHrefClick.AddListener(OnRefreshEvent);

            _pptMediaPlayerWarp.OnMovieReady.AddListener(OnMovieReady);
            _pptMediaPlayerWarp.OnMovieErrorOccurred.AddListener(OnMovieErrorOccurred);
            _pptMediaPlayerWarp.OnMovieEnd.AddListener(OnMovieEnd);
            _pptMediaPlayerWarp.OnProgressChanged.AddListener(OnProgressChanged);

            _scenePreviewList.OnSelectedChangedAction += ShowPreview;
            PPTSceneController.Instance.OnSceneLoading += OnDownLoadingSceneEvent;
            PPTSceneController.Instance.OnSceneLoadCompleted += LoadLocalSceneCompletedEvent;
            ScenePreviewDataManager.Instance.OnLoadOnlineSceneCompeleted += OnLoadOnlineSceneCompeleted;
            ScenePreviewDataManager.Instance.OnScenePreviewDownloadCompleted += OnScenePreviewDownloadCompleted;
            ScenePreviewDataManager.Instance.OnSceneAssetDownloadCompleted += OnSceneAssetDownloadCompleted;
            ScenePreviewDataManager.Instance.OnSceneCoverDownloadCompleted += OnSceneCoverDownloadCompleted;
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransitionEvent;
            NetMonitor.Instance.OnNetworkChangedAction += OnNetworkChangedEvent;

            // _status is already Scene, so OnPreviewClickedEvent neither switches the tab nor logs
            // a statistic here.
            _previewToggle.isOn = true;

            RegisterModal();

            DetailGuideManager.Instance.ShowDetailGuide(DetailGuideManager.DetailGuideType.ScenePreview);

            PRIRAVEXEventBus.EventBus.Instance.AddListener<RequestGuideScenePreviewEvent>(
                RequestGuideScenePreviewEvent.Request, RequestCallback);

            ShortcutKeysManager.Instance.StartShieldShortcutKeys(this);
            // If a scene load is still running when the dialog reopens, the bar resumes from the
            // value OnExit stored in LoadingProgress.
            if (PPTSceneController.Instance.IsSceneLoading)
            {
                _isLoading = true;
                SetProgress(ScenePreviewDataManager.Instance.LoadingProgress);
            }
            // A negative value from GetCurDownloadAssetProgress means no download is in progress,
            // the same rule Update uses.
            _isDownloading = ScenePreviewDataManager.Instance.GetCurDownloadAssetProgress() >= 0;

            SetLanguage();
        }

        private void OnSelectTagEvent(string tagName)
        {
            FilterTagScene(tagName);
        }

        /// <summary>
        /// Answers the guide's request with the rect transforms of the tag bar background, both tab
        /// toggles and the apply button. The two actions collapse or expand the full tag list.
        /// </summary>
        private void RequestCallback(RequestGuideScenePreviewEvent data)
        {
            PRIRAVEXEventBus.EventBus.Instance.DispatchEvent(new AnswerGuideScenePreviewEvent(AnswerGuideScenePreviewEvent.Answer)
            {
                Bg2RT = TransformHelper.FindComponent<RectTransform>(_tagBar.transform, "Mask/VerticalLayoutGroup/Bg2"),
                SceneRT = _previewToggle.GetComponent<RectTransform>(),
                DetailRT = _imageToggle.GetComponent<RectTransform>(),
                ApplyRT = _applyBtn.GetComponent<RectTransform>(),
                UpAction = () =>
                {
                    _tagBar.ShowAllTagList(false);
                },
                DownAction = () =>
                {
                    _tagBar.ShowAllTagList(true);
                }
            });
        }

        /// <summary>
        /// Undoes every subscription made in OnEnter, so closed dialogs are no longer called by the
        /// singletons. It also clears the shared texture cache.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();

            _pptMediaPlayerWarp.OnMovieReady.RemoveListener(OnMovieReady);
            _pptMediaPlayerWarp.OnMovieErrorOccurred.RemoveListener(OnMovieErrorOccurred);
            _pptMediaPlayerWarp.OnMovieEnd.RemoveListener(OnMovieEnd);
            _pptMediaPlayerWarp.OnProgressChanged.RemoveListener(OnProgressChanged);
            _pptMediaPlayerWarp.Dispose();

            _scenePreviewList.OnSelectedChangedAction -= ShowPreview;
            PPTSceneController.Instance.OnSceneLoading -= OnDownLoadingSceneEvent;
            PPTSceneController.Instance.OnSceneLoadCompleted -= LoadLocalSceneCompletedEvent;
            ScenePreviewDataManager.Instance.OnLoadOnlineSceneCompeleted -= OnLoadOnlineSceneCompeleted;
            ScenePreviewDataManager.Instance.OnScenePreviewDownloadCompleted -= OnScenePreviewDownloadCompleted;
            ScenePreviewDataManager.Instance.OnSceneAssetDownloadCompleted -= OnSceneAssetDownloadCompleted;
            ScenePreviewDataManager.Instance.OnSceneCoverDownloadCompleted -= OnSceneCoverDownloadCompleted;
            ScenePreviewDataManager.Instance.ClearTextureCache();
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransitionEvent;
            NetMonitor.Instance.OnNetworkChangedAction -= OnNetworkChangedEvent;

            UnregisterModal();

            DetailGuideManager.Instance.CloseDetailGuide(DetailGuideManager.DetailGuideType.ScenePreview);

            PRIRAVEXEventBus.EventBus.Instance.RemoveListener<RequestGuideScenePreviewEvent>(
                RequestGuideScenePreviewEvent.Request, RequestCallback);

            ShortcutKeysManager.Instance.EndShieldShortcutKeys(this);
            // Stores the bar value so a reopened dialog can continue from the same point.
            if (_isLoading)
            {
                ScenePreviewDataManager.Instance.LoadingProgress = _progressSlider.value;
            }
        }

        /// <summary>
        /// Only a transition into the None state closes the dialog; edit and slide-show transitions
        /// leave it open.
        /// </summary>
        private void OnStateTransitionEvent(object sender, StateTransitionEventArgs e)
        {
            switch (e.CurState)
            {
                case FSMStateEnum.EditState:
                    break;
                case FSMStateEnum.None:
                    // 现在隐藏幻灯片时场景预览窗口没有关闭, 当进入编辑态时还在, 需要重新进入该窗口
                    //当切换到放映态时子弹时间会报错(场景预览中测试试播放试播放后，子弹时间就报错了)
                    UIManager.Instance.Close(this);
                    break;
                case FSMStateEnum.SlideShowState:
                    break;
            }
        }

        /// <summary>
        /// When the online list arrives, each entry's Selected flag is reset to its Default and the
        /// full list is rebuilt.
        /// </summary>
        private void OnLoadOnlineSceneCompeleted()
        {
            ScenePreviewDataManager.Instance.DataList.ForEach(data => { data.Selected = data.Default; });
            SetSceneListType(ScenePreviewList.ShowStatus.All);
        }

        /// <summary>
        /// Refreshes only when the finished preview belongs to an entry that is currently selected.
        /// </summary>
        private void OnScenePreviewDownloadCompleted(ScenePreviewData data)
        {
            if (data != null && data.Selected)
            {
                ShowPreview(data);
            }
        }

        /// <summary>
        /// HideProgress keeps the bar if a scene load is still running; SwitchButton then shows
        /// apply if the resource now has a file path.
        /// </summary>
        private void OnSceneAssetDownloadCompleted()
        {
            _isDownloading = false;
            HideProgress();
            SwitchButton();
        }

        /// <summary>
        /// Reacts only to the cover of the selected entry. Re-running RefreshUI with the previous
        /// result fetches the now-downloaded texture.
        /// </summary>
        private void OnSceneCoverDownloadCompleted(string path)
        {
            if (!string.IsNullOrEmpty(path) && path == _scenePreviewList.SelectedData?.CoverFullPath)
            {
                RefreshUI(_hasPreviewRes);
            }
        }

        void Update()
        {
            // The two branches are exclusive: a load in its timed phase owns the bar, and
            // otherwise an active download does.
            if (_isLoading && !_isLoadingNewAsset)
            {
                _startLoadingTime += Time.deltaTime;
                // Each frame lerps from the current value, not from a fixed start. For example, at
                // 10.5 s the factor is (10.5-3)/(18-3) = 0.5, so the bar moves halfway from its
                // value to 0.6, which brings it close to 0.6 well before 18 s. Before 3 s and
                // after 18 s the bar is left unchanged.
                if (_startLoadingTime > _loadingMinTime && _startLoadingTime < _loadingMaxTime)
                {
                    SetProgress(Mathf.Lerp(_progressSlider.value, 0.6f,
                        (_startLoadingTime - _loadingMinTime) / (_loadingMaxTime - _loadingMinTime)));
                }
            }
            else if (!_isLoading && _isDownloading)
            {
                float progress = ScenePreviewDataManager.Instance.GetCurDownloadAssetProgress();
                // A negative progress means the download is no longer tracked, so polling stops
                // and the bar hides unless a load is active.
                if (progress < 0)
                {
                    _isDownloading = false;
                    HideProgress();
                }
                else
                {
                    SetProgress(progress);
                }
            }

            // Deferred video load requested by ShowPreview; the background stays visible until
            // OnMovieReady hides it.
            if (_loadVideo)
            {
                _loadVideo = false;
                _videoBg.SetActive(true);
                _pptMediaPlayerWarp.Load(_videoPath);
            }
        }

        private void OnNetworkChangedEvent(bool has)
        {
            RefreshUI(_hasPreviewRes);
        }

        /// <summary>
        /// Called by whoever opens the dialog to choose the sort order; it resets each entry's
        /// selection to its default and lists all entries.
        /// </summary>
        public void SetEnterType(ScenePreviewDataManager.PreviewDataSortType type)
        {
            _previewDataSortType = type;
            ScenePreviewDataManager.Instance.DataList.ForEach(data => { data.Selected = data.Default; });
            SetSceneListType(ScenePreviewList.ShowStatus.All);
        }

        #region Event

        /// <summary>
        /// Clearing the text also fires onValueChanged, which hides the clear button before the tag
        /// filter is applied.
        /// </summary>
        private void FilterTagScene(string key)
        {
            _searchInputField.text = string.Empty;
            SetSceneListType(ScenePreviewList.ShowStatus.Tag, key);
        }


        /// <summary>
        /// onEndEdit also fires when the field loses focus, so the search runs only if Return or
        /// keypad Enter was pressed this frame.
        /// </summary>
        public void OnEndEdit(string text)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                OnSearch();
            }
        }

        void OnValueChangeEvent(string value)
        {
            _clear.gameObject.SetActive(!string.IsNullOrEmpty(value));
        }

        /// <summary>
        /// In search mode, the tag bar returns to its all toggle and the search is rebuilt with the
        /// now empty key; in other modes only the text is cleared.
        /// </summary>
        void OnSearchClear()
        {
            _searchInputField.text = string.Empty;

            if (_showStatus == ScenePreviewList.ShowStatus.Search)
            {
                _tagBar.SelectAllToggle();
                SetSceneListType(ScenePreviewList.ShowStatus.Search, _searchInputField.text);
            }
        }

        /// <summary>
        /// The key is trimmed before use, and the tag bar is reset to all before the search list is
        /// built. The trimmed key is also sent with the search statistic.
        /// </summary>
        void OnSearch()
        {
            var inputText = _searchInputField.text;
            string newText = inputText.Trim();
            _tagBar.SelectAllToggle();
            SetSceneListType(ScenePreviewList.ShowStatus.Search, newText);
            var dic = new Dictionary<string, string>();
            dic.Add("SearchKey", newText);
            StatisticManager.Instance.StatisticEventMap(
                StatisticEventImpl.Instance.statisticData[
                    StatisticEventType.StartMenuBar_Themescene_Search], dic);
        }

        void OnClose()
        {
            UIManager.Instance.Close(this);
            StatisticManager.Instance.StatisticEvent(
                StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_Exit]);
        }

        /// <summary>
        /// Acts only when the toggle turns on for a tab that is not already shown, so repeated
        /// clicks log no statistic.
        /// </summary>
        void OnPreviewClickedEvent(bool isOn)
        {
            if (isOn && _status != PreviewStatus.Scene)
            {
                SwitchStatus(PreviewStatus.Scene);
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[
                        StatisticEventType.StartMenuBar_Themescene_Preview]);
            }
        }

        void OnImageClickedEvent(bool isOn)
        {
            if (isOn && _status != PreviewStatus.Detail)
            {
                SwitchStatus(PreviewStatus.Detail);
                StatisticManager.Instance.StatisticEvent(
                    StatisticEventImpl.Instance.statisticData[
                        StatisticEventType.StartMenuBar_Themescene_Detail]);
            }
        }

        /// <summary>
        /// Without a selection a warning is queued. A non-default entry starts a load that ends in
        /// LoadLocalSceneCompletedEvent and closes the dialog. A default entry closes the dialog at
        /// once.
        /// </summary>
        void OnApplyClickedEvent()
        {
            StatisticManager.Instance.StatisticEvent(
                StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_Apply]);
            if (_scenePreviewList.SelectedData == null)
            {
                CommandQueueManager.Instance.Enqueue(new CommandBody()
                {
                    Type = CommandType.Warning,
                    Param = "请选择场景"
                });
            }
            else if (_scenePreviewList.SelectedData.Default == false)
            {
                _isLoadCompletedColseDlg = true;
                _startLoadingTime = 0;
                // SwitchButton runs after _isLoading is set, so the apply button becomes
                // non-interactable for the whole load.
                _isLoading = true;
                SetProgress(0);
                SwitchButton();
                ScenePreviewDataManager.Instance.LoadScene(_scenePreviewList.SelectedData);
            }
            else
            {
                UIManager.Instance.Close(this);
            }
        }

        /// <summary>
        /// The return value of DownloadAssetBundle becomes _isDownloading, so Update polls progress
        /// only if a download actually started.
        /// </summary>
        void OnDownloadClickedEvent()
        {
            if (NetMonitor.Instance.HasNetwork)
            {
                // 资源下载
                _isDownloading = ScenePreviewDataManager.Instance.DownloadAssetBundle(_scenePreviewList.SelectedData);
                SwitchButton();
            }
            else
            {
                CommandQueueManager.Instance.Enqueue(new CommandBody()
                {
                    Type = CommandType.Warning,
                    Param = "网络已断开，请检查网络连接!"
                });
            }
        }

        void SwitchStatus(PreviewStatus status)
        {
            _status = status;
            ShowPreview(_scenePreviewList.SelectedData);
        }

        /// <summary>
        /// Toggles are interactable only for a selected entry that is Local and not temporary. If
        /// the entry's Guid resolves to a file path, apply is shown and enabled when that holds (or
        /// the entry is temporary) and no load runs. Otherwise download is shown and enabled when
        /// no download or new-asset load runs. With no selection, the button visibility is left as
        /// it was.
        /// </summary>
        void SwitchButton()
        {
            var hasRes = _scenePreviewList.SelectedData != null && _scenePreviewList.SelectedData.Local &&
                         !_scenePreviewList.SelectedData.IsTemporary();
            _previewToggle.interactable = hasRes;
            _imageToggle.interactable = hasRes;

            if (_scenePreviewList.SelectedData != null)
            {
                var path = ResFactory.Instance.GetFilePathByResourceId(_scenePreviewList.SelectedData.Data.Guid);
                if (!string.IsNullOrEmpty(path))
                {
                    _applyBtn.gameObject.SetActive(true);
                    _downloadBtn.gameObject.SetActive(false);
                    _applyBtn.interactable = (hasRes || _scenePreviewList.SelectedData.IsTemporary()) && _isLoading == false;
                }
                else
                {
                    _applyBtn.gameObject.SetActive(false);
                    _downloadBtn.gameObject.SetActive(true);
                    _downloadBtn.interactable = hasRes && _isDownloading == false && _isLoadingNewAsset == false;
                }
            }
        }

        /// <summary>
        /// Progress below 1 marks the new-asset phase once and shows the raw value. Progress of 1
        /// or more ends that phase, restarts the easing timer and resets a visible bar to 0 for the
        /// timed phase in Update.
        /// </summary>
        private void OnDownLoadingSceneEvent(float progress)
        {
            if (progress < 1)
            {
                if (!_isLoadingNewAsset)
                {
                    _isLoadingNewAsset = true;
                    SwitchButton();
                }

                SetProgress(progress);
            }
            else
            {
                if (_isLoadingNewAsset)
                {
                    _startLoadingTime = 0;
                    _isLoadingNewAsset = false;
                    if (_progressSlider.gameObject.activeSelf)
                    {
                        SetProgress(0);
                    }
                }
            }
        }


        /// <summary>
        /// Hides the bar only when neither a load nor a download still needs it.
        /// </summary>
        void HideProgress()
        {
            if (_isLoading == false && _isDownloading == false)
            {
                _progressSlider.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the bar if hidden and refreshes its tip before setting the value.
        /// </summary>
        void SetProgress(float progress)
        {
            if (!_progressSlider.gameObject.activeSelf)
            {
                _progressSlider.gameObject.SetActive(true);
            }

            SetProgressTip();
            _progressSlider.value = progress;
        }

        /// <summary>
        /// The load message is used during the timed phase and the download message during a
        /// download or a new-asset load; with neither active, the text is left unchanged.
        /// </summary>
        void SetProgressTip()
        {
            if (_isLoading && !_isLoadingNewAsset)
            {
                _progressSlider.GetComponentInChildren<Text>().text = "拼命加载中...";
            }
            else if (_isDownloading || _isLoadingNewAsset)
            {
                _progressSlider.GetComponentInChildren<Text>().text = "拼命下载中...";
            }
        }

        /// <summary>
        /// Setting the timer to the maximum stops the easing in Update before WaitForClose animates
        /// the bar to full.
        /// </summary>
        private void LoadLocalSceneCompletedEvent(string s, bool b)
        {
            _startLoadingTime = _loadingMaxTime;
            Task.CreateTask(WaitForClose(30), true);
        }

        /// <summary>
        /// With 30 frames the factor runs from 1/30 on the first frame to 30/30 on the last, so the
        /// bar ends exactly at 1. The dialog then closes if Apply started the load; otherwise
        /// loading ends and the bar hides.
        /// </summary>
        private IEnumerator WaitForClose(int frame)
        {
            for (int i = 0; i < frame; i++)
            {
                SetProgress(Mathf.Lerp(_progressSlider.value, 1, (i + 1) / (float)frame));
                yield return null;
            }

            if (_isLoading && _isLoadCompletedColseDlg)
            {
                UIManager.Instance.Close(this);
            }
            else
            {
                _isLoading = false;
                HideProgress();
            }

            SwitchButton();
        }

        #endregion


        /// <summary>
        /// hasRes starts as selected, Local and not temporary, then the active tab narrows it.
        /// Scene also needs the preview video file on disk. Detail also needs at least one icon
        /// file on disk.
        /// </summary>
        void ShowPreview(ScenePreviewData data)
        {
            var hasRes = data != null && data.Local && !data.IsTemporary();
            SwitchButton();
            switch (_status)
            {
                case PreviewStatus.Scene:
                    var previewPath = data?.PreviewFullPath; //预览视频
                    // File.Exists returns false for a null path, so a missing selection gives no
                    // resource.
                    hasRes &= File.Exists(previewPath);
                    _maskGO.SetActive(false);
                    _slider.gameObject.SetActive(true);
                    if (hasRes)
                    {
                        _videoPath = previewPath;
                        _loadVideo = true;
                    }
                    else
                    {
                        _pptMediaPlayerWarp.Stop();
                    }

                    break;
                case PreviewStatus.Detail:
                    var imageList = data?.IconFullPaths?.Where(File.Exists).ToList();
                    // With a null list the lifted comparison is false, so hasRes becomes false.
                    hasRes &= imageList?.Count > 0;
                    if (hasRes)
                    {
                        _sceneImageList.SetDataList(imageList);
                    }

                    break;
            }

            RefreshUI(hasRes);
        }

        /// <summary>
        /// Without a resource, a local entry or no selection shows the no-resource text. An online
        /// entry shows that text or the offline panel depending on the network and fetches its
        /// cover asynchronously. The player is visible only on the Scene tab with a resource, and
        /// the image list only on the Detail tab with one.
        /// </summary>
        private void RefreshUI(bool hasRes)
        {
            _hasPreviewRes = hasRes;
            if (!hasRes)
            {
                if (_scenePreviewList.SelectedData == null || _scenePreviewList.SelectedData.Local)
                {
                    _noResGO.SetActive(true);
                    _offlineGO.SetActive(false);
                    _noResGO.GetComponentInChildren<Text>().text = "暂无资源！";
                }
                else
                {
                    var hasNetwork = NetMonitor.Instance.HasNetwork;
                    _noResGO.SetActive(hasNetwork);
                    _offlineGO.SetActive(!hasNetwork);
                    if (_noResGO.activeSelf)
                    {
                        _noResGO.GetComponentInChildren<Text>().text =
                            "这里暂无资源哦！点击<color=#4CBAF6>“在线资源”</color>可进行下载";
                    }

                    // The callback may run after later refreshes; a null texture hides the cover
                    // background, and a texture resizes it to the image's width and height.
                    ScenePreviewDataManager.Instance.AsycGetTexture(_scenePreviewList.SelectedData.CoverFullPath,
                        texture =>
                        {
                            if (texture!=null)
                            {
                                _imageBgFix.gameObject.SetActive(true);
                                _imageBgFix.ratioHeight = texture.height;
                                _imageBgFix.ratioWidth = texture.width;
                                _imageBgFix.DoFix();
                                _imageBgFix.GetComponent<RawImage>().texture = texture;
                            }
                            else
                            {
                                _imageBgFix.gameObject.SetActive(false);
                            }
                        });
                }
            }
            else
            {
                _imageBgFix.gameObject.SetActive(false);
                _offlineGO.SetActive(false);
                _noResGO.SetActive(false);
            }

            var hasPreviewRes = (hasRes && _status == PreviewStatus.Scene);
            var hasDetailRes = (hasRes && _status == PreviewStatus.Detail);
            _pptMediaPlayerWarp.GePlayer().gameObject.SetActive(hasPreviewRes);
            if (!hasPreviewRes)
            {
                // With nothing to play, the replay mask and the timeline slider are hidden and the
                // slider is reset.
                _maskGO.gameObject.SetActive(false);
                _slider.value = 0;
                _slider.gameObject.SetActive(false);
            }

            _sceneImageList.gameObject.SetActive(hasDetailRes);
        }

        private void OnRefreshEvent(string href)
        {
            RefreshUI(_hasPreviewRes);
        }

        /// <summary>
        /// Starts playback once the video is ready and fits the player to the video's width and
        /// height. The UIRatioFix is added on the first ready event and reused after that.
        /// </summary>
        void OnMovieReady()
        {
            _videoBg.SetActive(false);
            _pptMediaPlayerWarp.Play();
            var videoInfo = _pptMediaPlayerWarp.GePlayer().mediaInfo.videoInfo;
            var uiRatioFix = _pptMediaPlayerWarp.GePlayer().GetComponent<UIRatioFix>();
            if (uiRatioFix == null)
            {
                uiRatioFix = _pptMediaPlayerWarp.GePlayer().gameObject.AddComponent<UIRatioFix>();
                uiRatioFix.SetFixType(UIRatioFixType.Min);
                uiRatioFix.changedRectTrans = _pptMediaPlayerWarp.GePlayer().gameObject.transform.parent
                    .GetComponent<RectTransform>();
            }

            uiRatioFix.ratioWidth = videoInfo.width;
            uiRatioFix.ratioHeight = videoInfo.height;
        }

        /// <summary>
        /// A playback error stops the player and shows the no-resource state, which also stores
        /// false in _hasPreviewRes.
        /// </summary>
        private void OnMovieErrorOccurred(Exception ex)
        {
            _pptMediaPlayerWarp.Stop();
            RefreshUI(false);
        }

        /// <summary>
        /// The mask carries the play button, so the end of a video offers a replay.
        /// </summary>
        void OnMovieEnd()
        {
            _maskGO.SetActive(true);
        }

        private void OnProgressChanged(float progress)
        {
            _slider.value = progress;
        }

        /// <summary>
        /// Resets the timeline and hides the mask before replaying, then logs the play statistic.
        /// </summary>
        void OnPlay()
        {
            _slider.value = 0;
            _maskGO.SetActive(false);
            _pptMediaPlayerWarp.Replay();
            StatisticManager.Instance.StatisticEvent(
                StatisticEventImpl.Instance.statisticData[
                    StatisticEventType.StartMenuBar_Themescene_Preview_Play]);
        }

        /// <summary>
        /// Does nothing before OnEnter has created the list. Otherwise it sorts the full data list
        /// by the current sort type each time and lets the list apply the mode and key.
        /// </summary>
        void SetSceneListType(ScenePreviewList.ShowStatus status, string key = null)
        {
            if (_scenePreviewList == null) return;
            _showStatus = status;
            var dataList = ScenePreviewDataManager.Instance.DataList;
            _scenePreviewList.SetSceneDataList(
                ScenePreviewDataManager.Instance.SortPreviewDatas(dataList, _previewDataSortType), status, key);
        }

        protected override void SetLanguage()
        {
            base.SetLanguage();
            _tagBar.SetLanguage();
        }

        #region IModel

        /// <summary>
        /// Paired with UnregisterModal in OnExit, so the proxy holds the dialog only while it is
        /// open.
        /// </summary>
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }

        #endregion

        /// <summary>
        /// Preview tabs: the video of the scene, or its detail images.
        /// </summary>
        private enum PreviewStatus
        {
            Scene,
            Detail
        }
    }


    /// <summary>
    /// Data entry extending SelectedLoopData with an icon string and a track index.
    /// </summary>
    public class BackgroundChangeData : SelectedLoopData
    {
        public string Icon;

        public int TrackIndex;
    }
}
