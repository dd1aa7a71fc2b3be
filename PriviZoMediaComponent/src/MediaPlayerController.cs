using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using ND.PPT.MediaPlayer;
using ND3DPPTCommon;
using ImageLoader = _3DPPT_IMAGE.ImageLoader;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 媒体播放控制器
    /// </summary>
    public class MediaPlayerController
    {
        #region MediaPlayer_UI
        Sequence hideViewSequence = null; // 隐藏渐入渐出
        private ItemDataVideo _itemData = null; // 自身数据
        private ItemVideo _itemVideoInst = null; // ItemVideo实例
        private bool _isValidVideo = true; //是否是有效视频
        private bool _videoPlayEnd = false; // 当前视频是否播放完毕 (多做标记而已)
        private PLAYING_SETTING _endsetting; // 播放结束设置
        /// <summary>
        /// 播放器View
        /// </summary>
        private MediaPlayerView _mediaplayerview;
        /// <summary>
        /// 播放器控制接口
        /// </summary>
        private IMediaPlayerCtrl _newMediaPlayer;
        /// <summary>
        /// 播放控制信息
        /// </summary>
        private MediaCtrlInfo _mediaCtrlInfo;
        /// <summary>
        /// 播放器根节点
        /// </summary>
        private Transform transPlayerRoot;
        /// <summary>
        /// 媒体信息准备完成回调
        /// </summary>
        private System.Action<ItemVideo> _movieInfoReadyCallback;
        /// <summary>
        /// 封面图片
        /// </summary>
        private GameObject _mediaCoverImage = null;
        /// <summary>
        /// 全屏前的位置和角度
        /// </summary>
        private Vector3 position = Vector3.zero;
        private Vector3 rotation = Vector3.zero;
        /// <summary>
        /// 用于动态cover订阅到的每一帧数据
        /// </summary>
        private string _curVideoGUID = string.Empty;

        public event System.Action OnLoadMovieCompletedEvent;

        /// <summary>
        /// 媒体文件信息是否准备完成
        /// </summary>
        public bool infoReady = false;
        /// <summary>
        /// UI预设路径
        /// </summary>
        public string prefPlayerViewPath = "Prefabs/MediaPlayer/MediaPlayer_UI";
        public string prefPlayerControllerPath = "Prefabs/MediaPlayer/MediaPlayerCtrlPanel_UI";
        /// <summary>
        /// 播放器预设路径
        /// </summary>
        public string prefPlayerPath = "Prefabs/MediaPlayer/NDPPTMediaPlayer";

        private float _oldvalue = 0;
        private bool dragVideoMark = false;

        /// <summary>
        /// 视频模式
        /// </summary>
        public MEDIA_MODE MediaMode
        {
            get
            {
                return _mediaCtrlInfo.mediaMode;
            }
            set
            {
                if (_mediaCtrlInfo.mediaMode == MEDIA_MODE.PLAY_WITHOUTAUDIO && _mediaCtrlInfo.mediaMode != value)
                    _mediaplayerview.OnRecoverVol();
                _mediaCtrlInfo.mediaMode = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
                if (!_isValidVideo)
                    return;
                CheckMediaMode();
                DoMediaControl(MediaPlayStates.STOP);
            }
        }
        /// <summary>
        /// 播放方式
        /// </summary>
        public PLAYING_MODE PlayingMode
        {
            get
            {
                return _mediaCtrlInfo.PlayingMode;
            }
            set
            {
                _mediaCtrlInfo.PlayingMode = value;
            }
        }
        /// <summary>
        /// 开始播放设置
        /// </summary>
        public PLAYING_SETTING StartSetting
        {
            get
            {
                return _mediaCtrlInfo.StartSetting;
            }
            set
            {
                _mediaCtrlInfo.StartSetting = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }
        /// <summary>
        /// 结束播放设置
        /// </summary>
        public PLAYING_SETTING EndSetting
        {
            get
            {
                return _endsetting;
            }
            set
            {
                _endsetting = value;
            }
        }
        /// <summary>
        /// 播放器视图
        /// </summary>
        /// <value>The media player view.</value>
        public MediaPlayerView MediaPlayerView
        {
            get
            {
                return _mediaplayerview;
            }
        }
        /// <summary>
        /// 控制按钮UI是否隐藏
        /// </summary>
        public bool bCtrlsHide
        {
            get
            {
                return _mediaCtrlInfo.bCtrlsHide;
            }
            set
            {
                _mediaCtrlInfo.bCtrlsHide = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
                CheckCtrlsVisible();
            }
        }
        /// <summary>
        /// 是否循环播放
        /// </summary>
        public bool bLoop
        {
            get
            {
                return _mediaCtrlInfo.bLoop;
            }
            set
            {
                _mediaCtrlInfo.bLoop = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
                CheckLoop();
            }
        }

        public int videoStyleID
        {
            get
            {
                return _mediaCtrlInfo.videoStyleID;
            }
            set
            {
                _mediaCtrlInfo.videoStyleID = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
                CheckVideoStyle();
            }
        }
        public bool IsSwitchEffect
        {
            get
            {
                return _mediaCtrlInfo.IsSwitchEffect;
            }
            set
            {
                _mediaCtrlInfo.IsSwitchEffect = value;
                _mediaplayerview.isSwitchEffect = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }
        /// <summary>
        /// 是否全屏
        /// 其实已经不是全屏了，
        /// 0播放结束后切换到源窗口。
        /// 1播放结束后即继续在原窗口。
        /// </summary>
        public int FullScreenMode
        {
            get
            {
                return _mediaCtrlInfo.FullScreenMode;
            }
            set
            {
                _mediaCtrlInfo.FullScreenMode = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        /// <summary>
        /// 媒体的声音大小
        /// </summary>
        public float Volumn
        {
            get
            {
                return _mediaCtrlInfo.volumn;
            }
            set
            {
                _mediaCtrlInfo.volumn = value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        public bool RewindAfterEnding
        {
            get
            {
                return _mediaCtrlInfo.bRewindAfterEnding;
            }
            set
            {
                _mediaCtrlInfo.bRewindAfterEnding = value;
                // 方便计数，此时应该停留在视频结束帧
                _newMediaPlayer.stayInCurrentFrameWhenPlayBackEnds = !value;
                _mediaCtrlInfo.SaveDataToItem(_itemData);
            }
        }

        public MediaPlayStates CurState
        {
            get { return _newMediaPlayer.CurrentStates; }
        }

        #region interface

        /// <summary>
        /// 创建播放器
        /// </summary>
        /// <returns>The media player.</returns>
        /// <param name="item">Item.</param>
        public Transform Create(ItemVideo item, string prefviewpath, string prefcontrollerpath, string prefplayerpath, Transform parent)
        {
            #region video param
            ItemDataVideo _data = item.ItemVideoData;

            //设置UI预设路径
            if (!string.IsNullOrEmpty(prefviewpath))
            {
                prefPlayerViewPath = prefviewpath;
            }
            if (!string.IsNullOrEmpty(prefcontrollerpath))
            {
                prefPlayerControllerPath = prefcontrollerpath;
            }
            //设置播放器预设路径
            if (!string.IsNullOrEmpty(prefplayerpath))
            {
                prefPlayerPath = prefplayerpath;
            }

            _itemVideoInst = item;
            _mediaCtrlInfo = new MediaCtrlInfo();
            Transform transPlayerView = CreateMediaPlayerView(_data.Width, _data.Height, parent);
            CreateMediaPlayerCtrl(transPlayerView);

            SetEasyMoviePlayer(item, transPlayerView);
            _curVideoGUID = System.Guid.NewGuid().ToString();

            /// 订阅GizmoControl的开始拖动事件
            MediaModuleEvent.OnCustomGizmoOprateStartEvent.AddListener(OnGizmoOprateStart);
            /// 订阅GizmoControl的结束拖动事件
            MediaModuleEvent.OnCustomGizmoOprateEndEvent.AddListener(OnGizmoOprateEnd);
            MediaModuleEvent.OnKeyBoardEvent.AddListener(OnVideoShortCut);

            #endregion

            this._itemData = _data;

            SetPlayerFromData();
            
            Volumn = _data.volumn;
            _mediaplayerview.SetVol(Volumn);

            return transPlayerView;
        }
        /// <summary>
        /// 设置视频尺寸
        /// 设置精确的视频像素比
        /// </summary>
        public void SetVideoSize()
        {
            Vector2 size = Vector2.zero;
            if (_isValidVideo)
            {
                if (!infoReady)
                    return;
                if (_itemVideoInst != null && _itemVideoInst.Root != null)
                {
                    if (_itemVideoInst.Data.Width == 0 && _itemVideoInst.Data.Height == 0)

                    {
                        size.x = _newMediaPlayer.mediaInfo.videoWidth;
                        size.y = _newMediaPlayer.mediaInfo.videoHeight;
                    }
                    else
                    {
                        size.x = _itemVideoInst.Data.Width;
                        size.y = _itemVideoInst.Data.Height;
                    }
                    if (!size.Equals(Vector2.zero))
                    {
                        MediaPlayerView.VideoRatio = _newMediaPlayer.mediaInfo.videoHeight > 0 ? _newMediaPlayer.mediaInfo.videoWidth / _newMediaPlayer.mediaInfo.videoHeight : 1.0f;
                        if (_itemVideoInst.ItemVideoData.LocalScale.Equals(Vector3.one))
                        {
                            VideoStyle videoStyle = VideoStyleData.Instance.getStyleByID(videoStyleID);
                            Vector3 modelScaleBase = new Vector3(size.x, size.y, 1);
                            if (videoStyle.videoStyleType != VideoStyleType.NoneStyle)
                            {
                                modelScaleBase = videoStyle.modelScaleBase * size.x;
                            }
                            _itemVideoInst.Root.transform.localScale = modelScaleBase;
                            _itemVideoInst.ItemVideoData.LocalScale = modelScaleBase;
                        }
                    }
                    else
                    {
                        MediaPlayerView.VideoRatio = 1.0f;

                        if (_itemVideoInst.ItemVideoData.LocalScale.Equals(Vector3.one))
                        {
                            size = new Vector2(320f, 240f);
                            VideoStyle videoStyle = VideoStyleData.Instance.getStyleByID(videoStyleID);
                            Vector3 modelScaleBase = new Vector3(size.x, size.y, 1);
                            if (videoStyle.videoStyleType != VideoStyleType.NoneStyle)
                            {
                                modelScaleBase = videoStyle.modelScaleBase * size.x;
                            }
                            _itemVideoInst.Root.transform.localScale = modelScaleBase;
                            _itemVideoInst.ItemVideoData.LocalScale = modelScaleBase;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置透明度：用于flashback动画开始时，隐藏视频      
        /// </summary>
        public void SetVideoTransparency(float alpha)
        {
            if (_mediaplayerview != null)
            {
                EasyMovieUGUI playerScreen = _mediaplayerview.PlayerScreenProxy;
                if (playerScreen != null)
                {
                    Color playerScreenColor = playerScreen.material.color;
                    playerScreenColor.a = alpha;
                    playerScreen.material.color = playerScreenColor;
                }
            }
        }
        /// <summary>
        /// 获取视频像素尺寸
        /// </summary>
        public Vector2 GetVideoPixelSize()
        {
            Vector2 size = Vector2.zero;
            size.x = _newMediaPlayer.mediaInfo.videoWidth;
            size.y = _newMediaPlayer.mediaInfo.videoHeight;
            return size;
        }

        /// <summary>
        /// ScreenToWorldLength
        /// </summary>
        /// <returns>The to world length.</returns>
        /// <param name="cam">Cam.</param>
        /// <param name="trans">Trans.</param>
        /// <param name="length">Length.</param>
        public static float ScreenToWorldLength(Camera cam, Transform trans, float length)
        {
            if (cam == null || trans == null)
            {
                return 0;
            }
            // 世界坐标转换到相机坐标系，以相机坐标系为参考系
            Vector3 camSpacePos = cam.transform.InverseTransformPoint(trans.position);
            // 世界坐标转换到屏幕坐标系
            Vector3 screenPos = cam.WorldToScreenPoint(trans.position);
            // z不变，xy方向同等条件下移动length ，并求出在世界坐标下的长度，
            Vector3 pos = screenPos + Vector3.right * length * 0.5f;
            Vector3 neg = screenPos - Vector3.right * length * 0.5f;
            Vector3 posWorld = cam.ScreenToWorldPoint(neg);
            Vector3 negWorld = cam.ScreenToWorldPoint(pos);
            // 通过矩阵反变换将长度转换到局部坐标下
            Vector3 posLocal = trans.InverseTransformPoint(posWorld);
            Vector3 negLocal = trans.InverseTransformPoint(negWorld);
            // 计算距离
            return Vector3.Distance(posLocal, negLocal);
        }

        /// <summary>
        /// 视频素材库载入语句
        /// </summary>
        public void LoadVideoRes(string resPath)
        {
            if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
            {
                if (_newMediaPlayer != null)
                {
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX || UNITY_STANDALONE_LINUX
                    _newMediaPlayer.Load(resPath);
#endif
                }
            }
        }
        public void ReSetSize()
        {
            Vector2 size = Vector2.zero;
            if (!_isValidVideo)
                return;
            if (!infoReady)
                return;
            if (_itemVideoInst == null || _itemVideoInst.Root == null)
                return;
            size.x = _newMediaPlayer.mediaInfo.videoWidth;
            size.y = _newMediaPlayer.mediaInfo.videoHeight;
            if (!size.Equals(Vector2.zero))
            {
                MediaPlayerView.VideoRatio = size.x / size.y;
            }
            else
            {
                MediaPlayerView.VideoRatio = 1.0f;
                if (_itemVideoInst.ItemVideoData.LocalScale.Equals(Vector3.one))
                {
                    size = new Vector2(320f, 240f);
                }
            }
            VideoStyle videoStyle = VideoStyleData.Instance.getStyleByID(videoStyleID);
            Vector3 modelScaleBase = new Vector3(size.x, size.y, 1);
            if (videoStyle.videoStyleType != VideoStyleType.NoneStyle)
            {
                modelScaleBase = videoStyle.modelScaleBase * size.x;
            }
            _itemVideoInst.LocalScale = modelScaleBase;
        }

        /// <summary>
        /// 从媒体数据来在初始化-------在此处完成-----bind处理视频loop------
        /// </summary>
        private void SetPlayerFromData()
        {
            if (_itemData != null)
            {
                _mediaCtrlInfo.SetDataFromItem(_itemData);

                _mediaplayerview.EnableCtrls(!_mediaCtrlInfo.bCtrlsHide, false);
                CheckLoop();
                // 方便计数，此时应该停留在视频结束帧
                _newMediaPlayer.stayInCurrentFrameWhenPlayBackEnds = !_mediaCtrlInfo.bRewindAfterEnding;
                _newMediaPlayer.Volume = _mediaCtrlInfo.volumn;
                CheckVideoStyle();
            }
            else
                Debug.Log("## Unity Output ## cls:MediaPlayerController func:SetPlayerFromData info: _itemData  is null");
        }

        /// <summary>
        /// 加载视频文件
        /// </summary>
        /// <param name="path">Path.</param>
        private void LoadVideoFile(ItemDataVideo data)
        {
            if (data != null)
            {
                if (_newMediaPlayer != null)
                {
                    if (!string.IsNullOrEmpty(data.AbsolutePath) && File.Exists(data.AbsolutePath))
                    {
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX || UNITY_STANDALONE_LINUX
                        _newMediaPlayer.Load(data.AbsolutePath);
#endif
                    }
                    else if (!string.IsNullOrEmpty(data.AbsolutePath))
                    {
                        string strpath = data.AbsolutePath;
                        if (File.Exists(strpath))
                        {
#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_WIN || UNITY_STANDALONE_OSX || UNITY_STANDALONE_LINUX
                            _newMediaPlayer.Load(strpath);
#endif
                        }
                        else
                        {
                            Debug.Log("## Unity Output ## cls:MediaPlayerController func:LoadVideoFile info: filePath Component is not exist" + strpath);
                        }
                    }
                }
            }
        }



        #endregion

        #region private

        /// <summary>
        /// 创建媒体播放控制器视图
        /// </summary>
        /// <returns>The media player.</returns>
        private Transform CreateMediaPlayerView(float pgwidth, float pgheight, Transform parent)
        {
            GameObject pfbPlayerView = MediaResources.MEDIACONTROLUI;
            transPlayerRoot = GameObject.Instantiate<GameObject>(pfbPlayerView).transform;
            GameObject PlayerUI = null;
            if (transPlayerRoot != null)
            {
                PlayerUI = transPlayerRoot.Find("MediaPlayer_UI").gameObject;
                transPlayerRoot.SetParent(parent);
            }
            else
            {
                Debug.Log("## Unity Output ## cls:MediaPlayerController func:CreateMediaPlayer info: mediaplayer view prefab loading failed");
            }

            if (PlayerUI != null)
            {
                _mediaplayerview = PlayerUI.GetComponent<MediaPlayerView>();
                if (_mediaplayerview != null)
                {
                    _mediaplayerview.Init(prefPlayerControllerPath);
                    if (MediaModule.Instance.CurPPTState == PPT_MODE.EDIT_MODE)
                    {
                        _mediaplayerview.PlayerPanel.SetCanFullScreen(false);
                    }
                    if (_isValidVideo)
                    {
                        _mediaplayerview.AddPlayBtnClickEvent(OnListenPlayBtnClick);
                        _mediaplayerview.AddPlayBtnPlaymodeClickEvent(OnListenPlayBtnClick);
                        _mediaplayerview.AddPauseBtnClickEvent(OnListenPauseBtnClick);
                        _mediaplayerview.AddSliderValChangedEvent(OnListenerSliderValChanged);
                        _mediaplayerview.AddVolSliderValManualChangedEvent(OnListenVolManualChanged);
                        _mediaplayerview.AddVolSliderValChangedEvent(OnListenVolChanged);
                    }
                    else
                    {
                        _mediaplayerview.EnterInvalidMode();
                    }

                    _mediaplayerview.AddVolSilderValChangeStart(OnStartChangeVol);
                    _mediaplayerview.AddVolSilderValChangeEnd(OnEndChangeVol);

                    _mediaplayerview.AddFullScreenBtnClickEvent(OnListenFullScreenBtnClick);
                    _mediaplayerview.AddWindowBtnClickEvent(OnListenWindowBtnClick);

                    _mediaplayerview.OnMediaPlayerDisableCallback = OnMediaPlayerDisable;
                    _mediaplayerview.OnMediaPlayerEnableCallback = OnMediaPlayerEnable;

                    _mediaplayerview.SetRawParent(transPlayerRoot);
                    _mediaplayerview.onPointEnter += OnMouseEnter;
                    _mediaplayerview.onPointerExit += OnMouseExit;
                    _mediaplayerview.OnSwitchWindow += OnSwitchWindow;
                    _mediaplayerview.OnSwitchFullScreen += OnSwitchFullScreen;
                    _mediaplayerview.onBeginDrag += onBeginDragVideo;
                    _mediaplayerview.onEndDrag += onEndDragVideo;
                    AddButtonComponentInPlayerArea(PlayerUI);

                    MediaModuleEvent.OnMouseEvent.AddListener(OnMouseClickEvent);/// 点击空白
                }
                else
                {
                    Debug.Log("## Unity Output  ## cls:MediaPlayerController func:CreateMediaPlayer info: mediaplayer view get failed");
                }
            }
            else
            {
                Debug.Log("## Unity Output ## cls:MediaPlayerController func:CreateMediaPlayer info: mediaplayer view init failed");
            }
            return transPlayerRoot;
        }

        /// <summary>
        /// 创建媒体数据
        /// </summary>
        public void CreateMediaPlayerCtrl(Transform view)
        {
            ///统一组织视频播放节点
            GameObject VideoPlayerList = GameObject.Find("VideoPlayerList");
            if (VideoPlayerList == null)
            {
                VideoPlayerList = new GameObject();
                VideoPlayerList.name = "VideoPlayerList";
            }
            if (view != null)
            {
                var newMediaPlayerRoot = view.Find("MediaPlayer_UI/NDPPTMediaPlayer");
                if (newMediaPlayerRoot == null)
                    Debug.Log("## Unity Output ## cls:MediaPlayerController func:CreateMediaPlayerCtrl info: NDPPTMediaPlayer is null");
                else
                {

                    int plyernum = 0;
                    newMediaPlayerRoot.name = string.Format("VideoPlayer_{0}_{1}", plyernum, (VideoPlayerList.transform.childCount + 1));
                    newMediaPlayerRoot.SetParent(VideoPlayerList.transform);

                    _newMediaPlayer = newMediaPlayerRoot.GetComponent<ND.PPT.MediaPlayer.PPTMediaPlayer>();
                    var newMediaPlayer = newMediaPlayerRoot.GetComponent<SmashVideoPlayer>();
                    if (newMediaPlayer != null)
                    {
                        newMediaPlayer.renderTargets.Add(_mediaplayerview.PlayerScreenProxy.gameObject);
                        newMediaPlayer.renderUGUIs.Add(_mediaplayerview.PlayerScreenProxy);
                    }
                    else
                    {
                        Debug.Log("## Unity Output ## cls:MediaPlayerController func:CreateMediaPlayerCtrl info: SmashVideoPlayer component  load fail");
                    }

                    AddPlayer(this);
                }
            }
            else
            {
                Debug.Log("## Unity Output ## cls:MediaPlayerController func:CreateMediaPlayerCtrl info: view is null");
            }
        }

        /// <summary>
        /// DoResetder this instance.
        /// </summary>
        public void Reset()
        {
            DoMediaControl(MediaPlayStates.STOP);
        }
        /// <summary>
        /// DoRelease this instance.
        /// </summary>
        public void Release()
        {
            if (_mediaplayerview != null)
            {
                _mediaplayerview.onPointEnter -= OnMouseEnter;
                _mediaplayerview.onPointerExit -= OnMouseExit;
                _mediaplayerview.OnSwitchWindow -= OnSwitchWindow;
                _mediaplayerview.OnSwitchFullScreen -= OnSwitchFullScreen;
                _mediaplayerview.onBeginDrag -= onBeginDragVideo;
                _mediaplayerview.onEndDrag -= onEndDragVideo;
            }
            /// 移除GizmoControl的开始拖动事件
            MediaModuleEvent.OnCustomGizmoOprateStartEvent.RemoveListener(OnGizmoOprateStart);
            /// 移除GizmoControl的结束拖动事件
            MediaModuleEvent.OnCustomGizmoOprateEndEvent.RemoveListener(OnGizmoOprateEnd);
            MediaModuleEvent.OnKeyBoardEvent.RemoveListener(OnVideoShortCut);

            MediaModuleEvent.OnMouseEvent.RemoveListener(OnMouseClickEvent);

            if (_mediaplayerview != null && _mediaplayerview.gameObject != null)
            {
                GameObject.Destroy(_mediaplayerview.gameObject);
            }

            string dirPath = Path.Combine(EnvironmentConfig.TempDirectoryPath, _curVideoGUID);
            _curVideoGUID = string.Empty;

            ReleaseMediaPlayer();

            _mediaplayerview = null;
        }

        /// <summary>
        /// 播放控制
        /// </summary>
        public void DoMediaControl(MediaPlayStates s)
        {
            if (_isValidVideo)
            {
                if (s != _newMediaPlayer.CurrentStates || s == MediaPlayStates.STOP)
                {
                    switch (s)
                    {
                        case MediaPlayStates.PLAY:
                            OnPlay();
                            break;
                        case MediaPlayStates.PAUSE:
                            OnPause();
                            break;
                        case MediaPlayStates.STOP:
                            OnStop();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 绑定播放器事件并加载视频文件
        /// </summary>
        private void SetEasyMoviePlayer(ItemVideo item, Transform transPlayerView)
        {
            ItemDataVideo data = item.ItemVideoData;
            if (_newMediaPlayer == null)
            {
                Debug.Log("## Unity Output ## cls:MediaPlayerController func:SetEasyMoviePlayer info: _newMediaPlayer Component is null");
            }
            else
            {
                _newMediaPlayer.OnMovieReady.AddListener(OnMovieInfoReady);
                _newMediaPlayer.OnMovieReadyOnDemand.AddListener(OnMovieInfoOnDemandReady);
                _newMediaPlayer.OnMovieEnd.AddListener(OnMovieEnd);
                _newMediaPlayer.OnProgressChanged.AddListener(OnProgressChanged);
                _newMediaPlayer.OnMovieErrorOccurred.AddListener(item.OnVideoError);
                LoadVideoFile(data);
            }
        }

        /// <summary>
        /// 释放播放器
        /// </summary>
        private void ReleaseMediaPlayer()
        {
            if (_newMediaPlayer != null)
            {
                RemovePlayer(this);
                _newMediaPlayer.OnMovieReady.RemoveListener(OnMovieInfoReady);
                _newMediaPlayer.OnMovieEnd.RemoveListener(OnMovieEnd);
                _newMediaPlayer.OnMovieReadyOnDemand.RemoveListener(OnMovieInfoOnDemandReady);
                _newMediaPlayer.OnProgressChanged.RemoveListener(OnProgressChanged);
                PPTMediaPlayer player = _newMediaPlayer as PPTMediaPlayer;
                if (player.gameObject != null)
                {
                    GameObject.Destroy(player.gameObject);
                }
                _newMediaPlayer = null;
            }
        }

        /// <summary>
        /// 按需准备完成：裁剪且自动播放时开始播放
        /// </summary>
        private void OnMovieInfoOnDemandReady()
        {
            if (_mediaCtrlInfo.bCutMedia && _itemData.StartSetting == PLAYING_SETTING.AUTO_PLAY)
            {
                if (MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE && !_videoPlayEnd)
                {
                    if (_newMediaPlayer != null)
                    {
                        Task.CreateTask(WaitForPlayVideoOneFrame(), true);
                    }
                }
            }
        }

        /// <summary>
        /// 媒体信息准备完成
        /// </summary>
        private void OnMovieInfoReady()
        {
            if (OnLoadMovieCompletedEvent != null)
            {
                OnLoadMovieCompletedEvent.Invoke();
            }
            if (infoReady)
                return;
            if (_mediaplayerview != null)
            {
                _mediaplayerview.SetBtnCanvasVisible(true);
            }
            if (_mediaplayerview != null)
            {
                _mediaplayerview.EnableDisplay(true);
            }
            string errorMsg = string.Empty;
            _isValidVideo = !_newMediaPlayer.IsError(ref errorMsg) && (_newMediaPlayer.mediaInfo.hasVideo || _newMediaPlayer.mediaInfo.hasAudio);
            if (!_isValidVideo && _mediaplayerview != null)
            {
                _mediaplayerview.PlayerPanel.SetVisible(true);
            }
            UpdateCutData();
            infoReady = true;
            SetVideoSize();
            if (_mediaplayerview != null)
            {
                _mediaplayerview.UpdataSize();
            }
            if (MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE)
            {
                LeaveEditMode();
            }
            SetDuration();
            if (_mediaCtrlInfo.bCutMedia)
            {
                _newMediaPlayer.SeekTimeMs = _mediaCtrlInfo.startLocation;
            }
            SetVideoCover(_itemVideoInst.ItemVideoData.coverImagePath);
            DoSnapShot(2);
            if (_movieInfoReadyCallback != null)
            {
                _movieInfoReadyCallback.Invoke(_itemVideoInst);
            }
            _itemVideoInst.Root.SetActive(true);
        }

        /// <summary>
        /// 设置视频封面
        /// </summary>
        private void SetVideoCover(string imageFilePath)
        {
            if (string.IsNullOrEmpty(imageFilePath))
                return;
            if (!File.Exists(imageFilePath))
                return;
            if (_mediaplayerview != null)
            {
                Texture2D coverTex = ImageLoader.Instance.LoadTexture2D(imageFilePath, false, TextureFormat.RGBA32, true);
                if (coverTex != null)
                {
                    EasyMovieUGUI playerScreen = _mediaplayerview.PlayerScreenProxy;
                    if (playerScreen != null)
                    {
                        _mediaCoverImage = new GameObject("VideoCover", typeof(RectTransform));
                        _mediaCoverImage.transform.SetParent(playerScreen.transform.parent, false);
                        Vector3 screenPos = playerScreen.transform.localPosition;
                        (_mediaCoverImage.transform as RectTransform).anchoredPosition3D = new Vector3(screenPos.x, screenPos.y, screenPos.z - 0.3f);
                        _mediaCoverImage.transform.rotation = playerScreen.transform.rotation;
                        RectTransform parentRect = playerScreen.transform.parent.GetComponent<RectTransform>();
                        float width = parentRect.rect.width;
                        float height = parentRect.rect.height;
                        GameObject playBtn = transPlayerRoot.Find("MediaPlayer_UI/MediaPlayerPlayBtn").gameObject;
                        if (playBtn != null)
                        {
                            int siblingIndex = playBtn.transform.GetSiblingIndex();
                            _mediaCoverImage.transform.SetSiblingIndex(siblingIndex);
                        }
                        RectTransform coverRect = _mediaCoverImage.transform as RectTransform;
                        if (coverRect != null)
                        {
                            coverRect.anchorMax = Vector2.one;
                            coverRect.anchorMin = Vector2.zero;
                            coverRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                            coverRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                        }
                        RawImage coverImage = _mediaCoverImage.AddComponent<RawImage>();
                        coverImage.texture = coverTex;
                        coverImage.raycastTarget = false;
                    }
                }
            }
        }

        /// <summary>
        /// 更新裁剪数据，数据无效时取消裁剪
        /// </summary>
        private void UpdateCutData()
        {
            if (!CheckMediaCutDataAvail())
            {
                _mediaCtrlInfo.bCutMedia = false;
                _mediaCtrlInfo.startLocation = 0f;
                _mediaCtrlInfo.endLocation = 0f;
                _mediaCtrlInfo.videoDuration = _newMediaPlayer.mediaInfo.duration;
            }
            else
            {
                _mediaCtrlInfo.videoDuration = _newMediaPlayer.mediaInfo.duration - _mediaCtrlInfo.startLocation - _mediaCtrlInfo.endLocation;
                if (_mediaCtrlInfo.videoDuration < 0f)
                {
                    _mediaCtrlInfo.bCutMedia = false;
                    _mediaCtrlInfo.startLocation = 0f;
                    _mediaCtrlInfo.endLocation = 0f;
                    _mediaCtrlInfo.videoDuration = _newMediaPlayer.mediaInfo.duration;
                }
            }
        }

        /// <summary>
        /// 检查裁剪数据是否有效
        /// </summary>
        private bool CheckMediaCutDataAvail()
        {
            bool avail = true;
            if (!_mediaCtrlInfo.bCutMedia)
            {
                return true;
            }
            if (_mediaCtrlInfo.startLocation > _newMediaPlayer.mediaInfo.duration || _mediaCtrlInfo.videoDuration > _newMediaPlayer.mediaInfo.duration || _mediaCtrlInfo.startLocation + _mediaCtrlInfo.videoDuration > _newMediaPlayer.mediaInfo.duration)
            {
                avail = false;
            }
            if (_mediaCtrlInfo.startLocation < 0f || _mediaCtrlInfo.videoDuration < 0f || _mediaCtrlInfo.startLocation + _mediaCtrlInfo.videoDuration < 0f)
            {
                avail = false;
            }
            return avail;
        }

        IEnumerator WaitForPlayVideoOneFrame()
        {
            yield return null;
            DoMediaControl(MediaPlayStates.PLAY);
        }

        /// <summary>
        /// 设置媒体信息准备完成回调
        /// </summary>
        public void SetMovieInfoReadyCallback(System.Action<ItemVideo> callback)
        {
            _movieInfoReadyCallback += callback;
        }

        /// <summary>
        /// 播放结束回调
        /// </summary>
        private void OnMovieEnd()
        {
            if (_mediaplayerview != null)
            {
                if (!_mediaCtrlInfo.bLoop)
                {
                    _mediaplayerview.OnPause(MediaModule.Instance.CurPPTState);
                    if (_itemVideoInst.ItemVideoData.bHideWithoutPlaying)
                    {
                        _mediaplayerview.IsClickPlayerButton = false;
                        if (StartSetting == PLAYING_SETTING.AUTO_PLAY)
                        {
                            _mediaplayerview.IsAutoPlayHide = true;
                            _mediaplayerview.SetPlayerPanelVisible(false, _mediaplayerview.IsAutoPlay, _itemVideoInst.ItemVideoData.bHideWithoutPlaying);
                        }
                    }
                }
                else if (_itemVideoInst.ItemVideoData.bHideWithoutPlaying)
                {
                    _mediaplayerview.playerTimes++;
                }
            }
            _videoPlayEnd = true;
        }

        /// <summary>
        /// 添加播放结束监听事件
        /// </summary>
        /// <param name="onMoviePlayEnd">On movie play end.</param>
        internal void AddMoviePlayEndEvent(UnityAction onMoviePlayEnd)
        {
            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.OnMovieEnd.AddListener(onMoviePlayEnd);
            }
        }

        /// <summary>
        /// 媒体播放器播放进度改变回调
        /// </summary>
        private void OnProgressChanged(float val)
        {
            if (_mediaplayerview.PlayerPanel != null)
            {
                if (_mediaCtrlInfo.bCutMedia)
                {
                    // 裁剪后的路程
                    float cutMediaDis = _mediaCtrlInfo.startLocation + _mediaCtrlInfo.videoDuration;
                    float progress = cutMediaDis / _newMediaPlayer.mediaInfo.duration;
                    // 到达或越过裁剪结束点（考虑播放误差）
                    if (val >= progress - 0.0005f)
                    {
                        if (!_mediaCtrlInfo.bLoop)
                        {
                            OnStop();
                        }
                        else
                        {
                            _newMediaPlayer.SeekTimeMs = _mediaCtrlInfo.startLocation;
                            Task.CreateTask(WaitForPlayVideoOneFrame(), true);
                        }
                        OnMovieEnd();
                        _videoPlayEnd = true;
                    }
                }
                SetTimer();
                SetDuration();
                SetPlayingProgress();
            }
        }

        /// <summary>
        /// 设置播放时间
        /// </summary>
        public void SetTimer()
        {
            if ((_newMediaPlayer != null) && (_mediaplayerview != null))
            {
                float seektimems = _newMediaPlayer.SeekTimeMs - _mediaCtrlInfo.startLocation;
                seektimems = seektimems < 0.0f ? 0.0f : seektimems;
                _mediaplayerview.SetTimer(seektimems);
            }
        }

        public void ResetTimer()
        {
            if ((_newMediaPlayer != null) && (_mediaplayerview != null))
            {
                _mediaplayerview.SetTimer(0.0f);
            }
        }

        /// <summary>
        /// 设置媒体文件持续时间
        /// </summary>
        public void SetDuration()
        {
            if ((_newMediaPlayer != null) && (_mediaplayerview != null))
            {
                if (_mediaCtrlInfo.bCutMedia)
                {
                    _mediaplayerview.SetDuration(_mediaCtrlInfo.videoDuration);
                }
                else
                {
                    _mediaplayerview.SetDuration(_newMediaPlayer.mediaInfo.duration);
                }
            }
        }
        /// <summary>
        /// 将秒数解析为时长(00:00:00)
        /// </summary>
        /// <returns>The video time.</returns>
        /// <param name="time">Time.</param>
        public string ParseVideoTime(int time)
        {
            if (time.Equals(0))
            {
                return "00:00";
            }
            else
            {
                int seconds = time % 60;
                if (time < 60)
                {
                    return "00:" + seconds.ToString("00");
                }
                int minute = (time / 60) % 60;
                if (time < 60 * 60)
                {
                    return minute.ToString("00") + ":" + seconds.ToString("00");
                }
                else
                {
                    int hour = time / (60 * 60);
                    return hour.ToString("00") + ":" + minute.ToString("00") + ":" + seconds.ToString("00");
                }
            }
        }
        /// <summary>
        /// 设置当前播放进度
        /// </summary>
        public void SetPlayingProgress()
        {
            if (!_isValidVideo)
                return;
            if ((_newMediaPlayer != null) && (_mediaplayerview != null))
            {
                float seektimems = _newMediaPlayer.SeekTimeMs - _mediaCtrlInfo.startLocation;
                seektimems = seektimems < 0.0f ? 0.0f : seektimems;
                float totalDis = _mediaCtrlInfo.bCutMedia ? _mediaCtrlInfo.videoDuration : _newMediaPlayer.mediaInfo.duration;
                if (totalDis == 0.0f)
                {
                    return;
                }

                _mediaplayerview.SetProgress(seektimems / totalDis, false); ///用于捕获裁剪中1.0f的判定 
            }
        }
        public void ResetPlayingProgress()
        {
            if ((_newMediaPlayer != null) && (_mediaplayerview != null))
            {
                _mediaplayerview.SetProgress(0.0f, false);
            }
        }
        private float GetTimeByProgress(float progress)
        {
            if (_newMediaPlayer == null)
                return 0.0f;
            float time = progress * _newMediaPlayer.mediaInfo.duration;
            if (_mediaCtrlInfo.bCutMedia)
            {
                time = progress * _mediaCtrlInfo.videoDuration;
                time += _mediaCtrlInfo.startLocation;
            }

            return time;
        }

        private Texture GetFrameTex(RenderHeads.Media.AVProVideo.MediaPlayer mp, string strGUID)
        {
            if (mp == null)
            {
                return null;
            }

            Texture tmpTexture = mp.TextureProducer.GetTexture(0); /// mp.TextureProducer 即mp.OutputTexture
            if (tmpTexture == null)
            {
                return null;
            }

            string filePath = EnvironmentConfig.TempDirectoryPath;
            string saveToFilePath = FileUtil.SaveTextureToFolder(tmpTexture, filePath,
                strGUID, "frame.dat",
                mp.TextureProducer.RequiresVerticalFlip());

            Texture2D coverFrame = FileUtil.LoadTexFromFolder(saveToFilePath, tmpTexture.width, tmpTexture.height, mp.TextureProducer.RequiresVerticalFlip());
            return coverFrame;
        }

        public void SetUIPanelUnable(bool isActive)
        {
            _mediaplayerview.PlayerPanel.SetVisible(isActive);
        }

        public void SetCoverImageVisible(bool isVisible)
        {
            if (_mediaCoverImage != null)
            {
                _mediaCoverImage.gameObject.SetActive(isVisible);
            }
        }

        /// <summary>
        /// Raises the gizmo start event.
        /// </summary>
        private void OnGizmoOprateStart(IEnumerable<GameObject> golst)
        {
            if ((_itemVideoInst.Root != null))
            {
                GameObject objFindTemp = _itemVideoInst.Root;
                foreach (var o in golst)
                {
                    if (objFindTemp == o)
                    {
                        _mediaplayerview.PlayerPanel.SetVisible(false);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Raises the gizmo end event.
        /// </summary>
        private void OnGizmoOprateEnd(IEnumerable<GameObject> golst)
        {
            if ((_itemVideoInst.Root != null))          //转动调用后控制条显示
            {
                GameObject objFindTemp = _itemVideoInst.Root;
                foreach (var o in golst)
                {
                    if (objFindTemp == o)
                    {
                        _mediaplayerview.PlayerPanel.SetVisible(true);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Raises the media player disable event.
        /// </summary>
        private void OnMediaPlayerDisable()
        {
        }
        /// <summary>
        /// Raises the media player enable event.
        /// </summary>
        private void OnMediaPlayerEnable()
        {
        }

        // 暂时这样解决：在PlayerUI上增加Button组件使拥有画布区域
        // 使点击能触发暂停
        // 上级：Player/PlayerUI
        private void AddButtonComponentInPlayerArea(GameObject playerUIRoot)
        {
            _mediaplayerview.playerAreaButton = playerUIRoot.transform.GetComponent<Button>();
            if (playerUIRoot.transform.GetComponent<Button>() != null)
            {
                GameObject.DestroyImmediate(_mediaplayerview.playerAreaButton);
            }
            playerUIRoot.AddComponent<Button>();
            _mediaplayerview.playerAreaButton = playerUIRoot.transform.GetComponent<Button>();
            var navigation = _mediaplayerview.playerAreaButton.navigation;
            navigation.mode = Navigation.Mode.None;
            _mediaplayerview.playerAreaButton.navigation = navigation;
            _mediaplayerview.playerAreaButton.onClick.AddListener(OnPlayImageClick);
        }

        public void OnPlayImageClick()
        {
            ///非播放模式或拖动中点击无效
            if (MediaModule.Instance.CurPPTState != PPT_MODE.PLAY_MODE || dragVideoMark)
            {
                return;
            }
            if (_newMediaPlayer.CurrentStates == MediaPlayStates.PLAY)
            {
                OnListenPauseBtnClick();
            }
            else
            {
                OnListenPlayBtnClick();
            }
        }
        private void OnListenPlayBtnClick()
        {
            if ((MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE) && (_mediaCtrlInfo.StartSetting == PLAYING_SETTING.AUTO_PLAY && _endsetting == PLAYING_SETTING.END_STOP))
            {
                return;
            }

            _mediaplayerview.IsClickPlayerButton = true;
            DoMediaControl(MediaPlayStates.PLAY);

            if (MediaModuleEvent.OnPlayOrPauseVideoAction != null)
            {
                MediaModuleEvent.OnPlayOrPauseVideoAction.Invoke(_itemVideoInst, true);
            }
        }
        private void OnListenPauseBtnClick()
        {
            if ((MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE) && (_mediaCtrlInfo.StartSetting == PLAYING_SETTING.AUTO_PLAY && _endsetting == PLAYING_SETTING.END_STOP))
            {
                return;
            }
            _mediaplayerview.IsClickPlayerButton = false; ///在播放状态下，设置点击时IsautoplayHide
            if (_mediaplayerview.playerTimes == 1)
            {
                _mediaplayerview.IsAutoLoopPlayHide = true;
                _mediaplayerview.SetPlayerPanelVisible(false, _mediaplayerview.IsAutoPlay, _itemVideoInst.ItemVideoData.bHideWithoutPlaying);
            }
            DoMediaControl(MediaPlayStates.PAUSE);
            if (MediaModuleEvent.OnPlayOrPauseVideoAction != null)
            {
                MediaModuleEvent.OnPlayOrPauseVideoAction.Invoke(_itemVideoInst, false);
            }
        }
        /// <summary>
        /// Listeners the media player slider value changed.
        /// </summary>
        /// <param name="val">Value.</param>
        private void OnListenerSliderValChanged(float val, bool userdraging)
        {
            #region temping
            _newMediaPlayer.SeekTimeMs = GetTimeByProgress(val);
            if (MediaModuleEvent.OnVideoSliderDragEndAction != null)
            {
                MediaModuleEvent.OnVideoSliderDragEndAction.Invoke(_itemVideoInst, val);
            }
            #endregion
        }
        /// <summary>
        /// 更改新设定不会自动设置音量
        /// </summary>
        /// <param name="newVol"></param>
        private void OnListenVolManualChanged(float oldValue, float newValue)
        {
            if (MediaModuleEvent.VideoVolumeManualChanged != null)
            {
                MediaModuleEvent.VideoVolumeManualChanged.Invoke(_itemVideoInst, oldValue, newValue);
            }
        }

        /// <summary>
        /// 可挪动拉伸设置音量：处理声音控制滑动条改变视频音量
        /// </summary>
        /// <param name="val">Value.</param>
        private void OnListenVolChanged(float val)
        {
            #region temping                        
            _newMediaPlayer.Volume = val;
            Volumn = val;
            #endregion
        }
        public void OnStartChangeVol(float value)
        {

        }
        public void OnEndChangeVol(float value)
        {

        }
        /// <summary>
        /// 更改音量不作用到_temp的Slider数据上，但会作用到当前视频的Data_temp数据上
        /// </summary>
        /// <param name="newVol"></param>
        public void SetVolWithoutEvent(float vol)
        {
            _mediaplayerview.SetVol(vol);
        }

        public void OnListenFullScreenBtnClick()
        {
            _mediaplayerview.SwitchFullScreen(_mediaplayerview.gameObject);
        }
        public void OnListenWindowBtnClick()
        {
            _mediaplayerview.SwitchWindow(_mediaplayerview.gameObject);
        }

        /// <summary>
        /// 捕获系统级快捷键
        /// </summary>
        private void OnVideoShortCut(KeyBoardResonseInfo eventinfo)
        {
            if (eventinfo.keys.Count == 1)
            {
                KeyCode firkey = eventinfo.keys[0];
                if (firkey == KeyCode.Escape)
                {
                    if (MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE && _mediaplayerview.isFullScreen)
                    {
                        _mediaplayerview.SwitchWindow(_mediaplayerview.gameObject);
                    }
                }
            }

            if (eventinfo.keys.Count == 2)
            {
                if (eventinfo.keys.Contains(KeyCode.LeftAlt) || eventinfo.keys.Contains(KeyCode.RightAlt))
                {
                    if (eventinfo.keys.Contains(KeyCode.U))
                    {
                        HandleShortCut_U();
                    }
                    if (eventinfo.keys.Contains(KeyCode.P))
                    {
                        HandleShortCut_P();
                    }
                }
            }
        }
        private bool SelectMeOnly()
        {
            return true;
        }
        /// <summary>
        /// alt+ u 静音
        /// </summary>
        private void HandleShortCut_U()
        {
            if (!SelectMeOnly())
                return;
            if (_mediaplayerview.PlayerPanel.GetVol() > 0)
            {
                _mediaplayerview.SetVol(0);
            }
            else
            {
                _mediaplayerview.OnRecoverVol();
            }
        }
        /// <summary>
        /// alt+ p 暂停播放
        /// </summary>
        private void HandleShortCut_P()
        {
            if (!SelectMeOnly())
                return;

            if (CurState == MediaPlayStates.PLAY)
            {
                DoMediaControl(MediaPlayStates.PAUSE);
            }
            else
            {
                DoMediaControl(MediaPlayStates.PLAY);
            }
        }
        /// <summary>
        /// 监听选择变化
        /// </summary>
        /// <param name="objList"></param>
        public void OnSelectedListChanged_PlayMode(List<GameObject> objList)
        {
            if (MediaModule.Instance.CurPPTState != PPT_MODE.PLAY_MODE)
                return;
            bool panelshow = false;

            if (null != objList && objList.Contains(_itemVideoInst.Root) && 1 == objList.Count)
            {
                panelshow = true;
            }
            else
            {
                panelshow = false;
            }

            if (_mediaplayerview != null)
            {
                _mediaplayerview.PlayerPanel.SetVisible(panelshow);
            }
        }

        public void OnSelectedListChanged(List<GameObject> objList, bool isCtrlA)
        {
            if (MediaModule.Instance.CurPPTState != PPT_MODE.EDIT_MODE || !infoReady)
                return;
            bool panelshow = false;
            if (null != objList && _itemVideoInst != null && _itemVideoInst.Root != null)
            {
                if (objList.Contains(_itemVideoInst.Root) && 1 == objList.Count)
                {
                    panelshow = true;
                }
            }
            if (_mediaplayerview != null)
            {
                _mediaplayerview.PlayerPanel.SetVisible(panelshow);
            }
        }
        public void OnMouseClickEvent(EMouseEvent mouseEvent, EMouseKey mouseKey, MouseResonseInfo eventinfo)
        {
            if (eventinfo.objTarget != null)
            {
                if ((eventinfo.objTarget == _mediaplayerview.gameObject || eventinfo.objTarget.transform.parent == _mediaplayerview.gameObject.transform) && MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE && _isValidVideo)
                {
                    _mediaplayerview.PlayerPanel.SetVisible(true);
                }
            }
            else
            {
                return;
            }
        }
        public void OnMouseEnter(PointerEventData eventData)
        {
        }
        public void onBeginDragVideo(PointerEventData eventData)
        {
            dragVideoMark = true;
        }

        public void onEndDragVideo(PointerEventData eventData)
        {
            dragVideoMark = false;
        }
        public void OnMouseExit(PointerEventData eventData)
        {
            if (eventData != null && eventData.pointerCurrentRaycast.gameObject != null)
            {
                if (AppUtility.IsParent(eventData.pointerCurrentRaycast.gameObject.transform, _mediaplayerview.transform) || AppUtility.IsParent(eventData.pointerCurrentRaycast.gameObject.transform, _mediaplayerview.PlayerPanel.transform))
                    return;
            }
            if (MediaModule.Instance.CurrentSelectedObjList != null && _itemVideoInst != null && _itemVideoInst.Root != null && MediaModule.Instance.CurrentSelectedObjList.Contains(_itemVideoInst.Root))
            {
            }
        }

        public void OnSwitchWindow()
        {
            if (styleObjTransform != null)
            {
                styleObjTransform.gameObject.SetActive(true);
            }
            transPlayerRoot.position = position;
            transPlayerRoot.localEulerAngles = rotation;
            transPlayerRoot.GetComponent<BoxCollider>().center = Vector3.zero;
            transPlayerRoot.GetComponent<BoxCollider>().size = new Vector3(1.0f, 1.0f, 1.0f);
            _mediaplayerview.PlayerPanel.SetVisible(false);
            MediaModuleEvent.OnItemExitFullScreenPlayEvent.Invoke(_itemVideoInst);
        }

        public void OnSwitchFullScreen()
        {
            _mediaplayerview.PlayerPanel.SetVisible(false);
            if (styleObjTransform != null)
            {
                styleObjTransform.gameObject.SetActive(false);
            }
            position = transPlayerRoot.position;
            rotation = transPlayerRoot.localEulerAngles;
            transPlayerRoot.localEulerAngles = Vector3.zero;
            transPlayerRoot.position = _mediaplayerview.transform.position;
            transPlayerRoot.GetComponent<BoxCollider>().size = new Vector3(5000.0f, 5000.0f, 1.0f);
            MediaModuleEvent.OnItemEnterFullScreenPlayEvent.Invoke(_itemVideoInst);
        }

        /// <summary>
        /// 预准备
        /// </summary>
        public void PrePlay()
        {
            CheckMediaMode();
            CheckEndPlayMode();
            CheckSwitchEffect();
            CheckFullScreen();
            SetDuration();
            VideoStyle videoStyle = VideoStyleData.Instance.getStyleByID(videoStyleID);
            if (videoStyle.animationTime > 0 && _mediaCtrlInfo.FullScreenMode == 1)
            {
                PlayAnimation(videoStyle, true);
            }
            else
            {
                CheckStartPlayMode();
            }
        }

        public void ResetTransform()
        {
            if (_mediaplayerview != null)
            {
                _mediaplayerview.ResetTransform(_mediaplayerview.gameObject);
            }
        }

        /// <summary>
        /// 检查开始播放设置
        /// </summary>
        private void CheckStartPlayMode()
        {
            switch (_mediaCtrlInfo.StartSetting)
            {
                case PLAYING_SETTING.AUTO_PLAY:
                    DoMediaControl(MediaPlayStates.PLAY);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 检查播放结束设置
        /// </summary>
        private void CheckEndPlayMode()
        {
            switch (_endsetting)
            {
                case PLAYING_SETTING.END_FLASHBACK:
                    break;
                case PLAYING_SETTING.END_STOP:
                    _newMediaPlayer.Isloop = false;
                    break;
                default:
                    break;
            }
        }

        private void CheckFullScreen()
        {
            _mediaplayerview.SetFullScreenMode(_mediaCtrlInfo.FullScreenMode == 0);
            switch (_mediaCtrlInfo.FullScreenMode)
            {
                case 0:
                    _mediaplayerview.SwitchFullScreen(_mediaplayerview.gameObject);
                    break;
                case 1:
                    _mediaplayerview.PlayInWindow(_mediaplayerview.gameObject);
                    break;
                default:
                    break;
            }
        }
        private void CheckSwitchEffect()
        {
            _mediaplayerview.isSwitchEffect = _mediaCtrlInfo.IsSwitchEffect;
        }

        private void CheckLoop()
        {
            _newMediaPlayer.Isloop = _mediaCtrlInfo.bLoop;
        }

        private Transform styleObjTransform;
        private void CheckVideoStyle(bool playAnim = true)
        {
            if (styleObjTransform != null)
            {
                GameObject.Destroy(styleObjTransform.gameObject);
                styleObjTransform = null;
            }
            VideoStyle videoStyle = VideoStyleData.Instance.getStyleByID(videoStyleID);
            if (videoStyle.videoStyleType == VideoStyleType.NoneStyle)
            {
                transPlayerRoot.localScale = _mediaCtrlInfo.videoInitScale;
                transPlayerRoot.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                _mediaplayerview.transform.localRotation = transPlayerRoot.localRotation;
                if (styleObjTransform != null)
                {
                    styleObjTransform.localRotation = _mediaplayerview.transform.localRotation;
                }
                _mediaplayerview.transform.localPosition = new Vector3(0, 0, 0);
                _mediaplayerview.ScreenRatio = new Vector2(1.0f, 1.0f);
                _mediaplayerview.FreeRatio = true;
            }
            else
            {
                if (_mediaCtrlInfo.videoInitScale == Vector3.zero)
                {
                    _mediaCtrlInfo.videoInitScale = transPlayerRoot.localScale;
                }
                GameObject stylerResObj = MediaResources.GetVideoStyleObj(videoStyle.abName);
                styleObjTransform = GameObject.Instantiate(stylerResObj, transPlayerRoot.parent).transform;
                transPlayerRoot.localScale = videoStyle.modelScaleBase;
                styleObjTransform.localScale = videoStyle.modelScaleBase;
                styleObjTransform.localPosition = transPlayerRoot.localPosition;
                styleObjTransform.localRotation = transPlayerRoot.localRotation;
                styleObjTransform.SetParent(transPlayerRoot);
                _mediaplayerview.transform.localRotation = Quaternion.Euler(videoStyle.screenRotation);
                _mediaplayerview.transform.localPosition = videoStyle.screenOffset;
                _mediaplayerview.ScreenRatio = videoStyle.screenRatio;
                _mediaplayerview.FreeRatio = false;
                float transPlayerRoot_y = _itemVideoInst.ItemVideoData.LocalScale.y / transPlayerRoot.localScale.y;
                transPlayerRoot.localScale *= transPlayerRoot_y;
                _itemVideoInst.ItemVideoData.LocalScale = transPlayerRoot.localScale;
                if (playAnim)
                {
                    PlayAnimation(videoStyle);
                }
            }
        }
        private int previewVideoStyleID = -1;
        public void PreviewVideoStyle(int value)
        {
            previewVideoStyleID = value;
            VideoStyle videoStyle = VideoStyleData.Instance.getStyleByID(value);
            if (value == videoStyleID)
            {
                PlayAnimation(videoStyle);
            }
            else
            {
                if (styleObjTransform != null)
                {
                    GameObject.Destroy(styleObjTransform.gameObject);
                    styleObjTransform = null;
                }
                if (videoStyle.videoStyleType == VideoStyleType.NoneStyle)
                {
                    transPlayerRoot.localScale = _mediaCtrlInfo.videoInitScale;
                    transPlayerRoot.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    _mediaplayerview.transform.localRotation = transPlayerRoot.localRotation;
                    if (styleObjTransform != null)
                    {
                        styleObjTransform.localRotation = _mediaplayerview.transform.localRotation;
                    }
                    _mediaplayerview.transform.localPosition = new Vector3(0, 0, 0);
                    _mediaplayerview.ScreenRatio = new Vector2(1.0f, 1.0f);
                    _mediaplayerview.FreeRatio = true;
                }
                else
                {
                    if (_mediaCtrlInfo.videoInitScale == Vector3.zero)
                    {
                        _mediaCtrlInfo.videoInitScale = transPlayerRoot.localScale;
                    }
                    GameObject stylerResObj = MediaResources.GetVideoStyleObj(videoStyle.abName);
                    styleObjTransform = GameObject.Instantiate(stylerResObj, transPlayerRoot.parent).transform;
                    transPlayerRoot.localScale = videoStyle.modelScaleBase;
                    styleObjTransform.localScale = videoStyle.modelScaleBase;
                    styleObjTransform.localPosition = transPlayerRoot.localPosition;
                    styleObjTransform.localRotation = transPlayerRoot.localRotation;
                    styleObjTransform.SetParent(transPlayerRoot);
                    _mediaplayerview.transform.localRotation = Quaternion.Euler(videoStyle.screenRotation);
                    _mediaplayerview.transform.localPosition = videoStyle.screenOffset;
                    _mediaplayerview.ScreenRatio = videoStyle.screenRatio;
                    _mediaplayerview.FreeRatio = false;
                    float transPlayerRoot_y = _itemVideoInst.ItemVideoData.LocalScale.y / transPlayerRoot.localScale.y;
                    transPlayerRoot.localScale *= transPlayerRoot_y;
                    PlayAnimation(videoStyle);
                }
            }
        }

        public void CancelPreviewVideoStyle()
        {
            if (previewVideoStyleID != videoStyleID)
            {
                CheckVideoStyle(false);
            }
        }

        private void PlayAnimation(VideoStyle videoStyle, bool checkStartPlayMode = false)
        {
            if (videoStyle.animationTime > 0)
            {
                Animator ani = styleObjTransform.GetComponentInChildren<Animator>();
                if (ani != null)
                {
                    ani.Play("Start");
                    _mediaplayerview.gameObject.SetActive(false);
                }

                if (hideViewSequence != null)
                {
                    hideViewSequence.Kill();
                }
                hideViewSequence = DOTween.Sequence();
                hideViewSequence.Append(DOVirtual.Float(0f, 1.0f, videoStyle.animationTime, (float value) =>
                {
                })).OnComplete(() =>
                {
                    hideViewSequence = null;
                    MediaPlayerView.UpdataSize();
                    _mediaplayerview.gameObject.SetActive(true);
                    if (checkStartPlayMode)
                    {
                        CheckStartPlayMode();
                    }
                });
            }
        }

        /// <summary>
        /// MediaPlayer_UI上的播放按钮和进度条UI隐藏接口
        /// </summary>
        private void CheckCtrlsVisible(bool controlpanel = true)
        {
            _mediaplayerview.EnableCtrls(!_mediaCtrlInfo.bCtrlsHide, controlpanel);
        }

        private void CheckMediaMode()
        {
            switch (_mediaCtrlInfo.mediaMode)
            {
                case MEDIA_MODE.SOUND:
                    _mediaplayerview.SetBlurPlay(false);
                    break;
                case MEDIA_MODE.PLAY_WITHOUTAUDIO:
                    _mediaplayerview.SetBlurPlay(false);
                    _mediaplayerview.SetVol(0.0f);
                    break;
                case MEDIA_MODE.BLURPLAY:
                    _mediaplayerview.SetBlurPlay(true);
                    break;
            }
            if (MediaModule.Instance.CurPPTState == PPT_MODE.EDIT_MODE)
            {
                if (_mediaCtrlInfo.bCutMedia)
                {
                    DoSnapShot(2);
                }
                else
                {
                    DoSnapShot(1);
                }
            }
        }
        /// <summary>
        /// 制作快照
        /// </summary>
        /// <param name="delayMode">0 立即制作快照； 1 下一帧； 2 等一会儿（等待seekTime 较大时，seek可能会连续触发2次回调）</param>
        private void DoSnapShot(int delayMode = 0)
        {
            if (MediaModule.Instance.CurPPTState == PPT_MODE.PLAY_MODE)
                return;
            switch (delayMode)
            {
                case 0:
                    MediaModuleEvent.OnSnapShotEvent.Invoke(_itemVideoInst);
                    break;
                case 1:
                    Task.CreateTask(WaitForSnapShotOneFrame(), true);
                    break;
                case 2:
                    Task.CreateTask(WaitForSnapShotOneSeconds(0.3f), true);
                    break;
                default:
                    break;
            }
        }
        IEnumerator WaitForSnapShotOneFrame()
        {
            yield return null;
            MediaModuleEvent.OnSnapShotEvent.Invoke(_itemVideoInst);
        }
        IEnumerator WaitForSnapShotOneSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            MediaModuleEvent.OnSnapShotEvent.Invoke(_itemVideoInst);
        }


        /// <summary>
        /// 播放视频
        /// </summary>
        public void OnPlay()
        {
            if (!_isValidVideo)
                return;
            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.Play();
            }
            if (_mediaplayerview != null)
            {
                _mediaplayerview.SetBlurPlay(false);
                _mediaplayerview.OnPlay(MediaModule.Instance.CurPPTState);
            }

            SetCoverImageVisible(false);

            ///设置新的画面
            if (_mediaCtrlInfo.mediaMode == MEDIA_MODE.PLAY_WITHOUTAUDIO)
            {
                _mediaplayerview.PlayerScreenProxy.gameObject.SetActive(true);
                DoSnapShot(2);///PLAY_WITHOUTAUDIO切换原画面的一些优化
            }
            _videoPlayEnd = false;
            _mediaplayerview.IsAutoPlay = _mediaCtrlInfo.StartSetting == PLAYING_SETTING.AUTO_PLAY ? true : false;
            _mediaplayerview.IsAutoLoopPlay = _mediaCtrlInfo.bLoop;
            _mediaplayerview.IsAutoPlayHide = false;
            _mediaplayerview.IsAutoLoopPlayHide = false;
            _mediaplayerview.playerTimes = 0;//全屏方式设置重置播放次数
        }
        /// <summary>
        /// 暂停播放
        /// </summary>
        public void OnPause()
        {

            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.Pause();
            }
            if (_mediaplayerview != null)
            {
                _mediaplayerview.OnPause(MediaModule.Instance.CurPPTState);
            }
            if (_mediaplayerview.playerTimes == 1)
            {
                _mediaplayerview.SetPlayerButtonVisible(false);
            }
        }

        public void OnRewind(bool pause)
        {
            if (_newMediaPlayer != null)
            {
                _newMediaPlayer.Rewind(pause);
            }
        }
        /// <summary>
        /// 停止播放
        /// </summary>
        public void OnStop()
        {
            if (_newMediaPlayer != null)
            {
                if (_newMediaPlayer.CurrentStates != MediaPlayStates.STOP && _newMediaPlayer.CurrentStates != MediaPlayStates.NONE)
                {
                    if (infoReady)
                    {
                        _videoPlayEnd = true;
                        OnRewind(false);
                        _newMediaPlayer.Stop();
                        if (_mediaCtrlInfo.bCutMedia)
                        {
                            _newMediaPlayer.SeekTimeMs = _mediaCtrlInfo.startLocation;
                        }

                        SetCoverImageVisible(true);
                    }
                    CheckMediaMode(); ///停止状态变化媒体时有bug
                }
            }
            if (_mediaplayerview != null)
            {
                _mediaplayerview.OnStop(MediaModule.Instance.CurPPTState);
            }
        }
        /// <summary>
        /// 进入编辑模式
        /// </summary>
        public void EnterEditMode()
        {
            if (_isValidVideo)
            {
                DoMediaControl(MediaPlayStates.STOP);
            }
            if (_mediaplayerview != null)
            {
                CheckMediaMode();
                _mediaplayerview.EnterEditMode();
                _mediaplayerview.PPTShowState = true;
            }
        }
        /// <summary>
        /// 离开编辑模式
        /// </summary>
        public void LeaveEditMode()
        {
            if (_isValidVideo)
            {
                ResetTimer();
                ResetPlayingProgress();
            }
            _mediaplayerview.LeaveEditMode(bCtrlsHide);
            CheckMediaMode();
            _mediaplayerview.PPTShowState = false;
        }
        #endregion
        #endregion

		#region 前后台通知处理
		static List<MediaPlayerController> mediaplayers;
		static List<MediaPlayerController> replayMediaPlayers = new List<MediaPlayerController>();

		static void AddPlayer(MediaPlayerController player) {
			if(mediaplayers == null) {
				mediaplayers = new List<MediaPlayerController>();
				MediaModuleEvent.OnApplicationFreeze.AddListener(OnApplicationFreeze);
				MediaModuleEvent.OnWinWindowBeginDragHandler.AddListener(OnWinWindowBeginDragHandler);
				MediaModuleEvent.OnWinWindowEndDragHandler.AddListener(OnWinWindowEndDragHandler);
			}
			if(!mediaplayers.Contains(player)) {
				Debug.Log("===========AddPlayer");
				mediaplayers.Add(player);
			}
		}

		static void RemovePlayer(MediaPlayerController player) {
			// 当前，会在多个系统界面被添加删除
			if(mediaplayers.Contains(player)) {
				Debug.Log("==========RemovePlayer");
				mediaplayers.Remove(player);
            }
		}

		static void OnApplicationFreeze() {
			Debug.Log("==========OnApplicationFreeze");
			try {
				for(int i = 0; i < mediaplayers.Count; i++) {
					MediaPlayerController player = mediaplayers[i];
					if(player != null && player._newMediaPlayer != null &&
						player._newMediaPlayer.CurrentStates == MediaPlayStates.PLAY) 
					{
						player.OnPause();
					}
				}
			} catch(System.Exception e) {
				LogHelper.LogError(e, "");
			}
		}
		// 拖动播放器按钮
		static void OnWinWindowBeginDragHandler() {
			replayMediaPlayers.Clear();
			for(int i = 0; i < mediaplayers.Count; i++) {
				MediaPlayerController player = mediaplayers[i];
				if(player != null && player._newMediaPlayer != null &&
					player._newMediaPlayer.CurrentStates == MediaPlayStates.PLAY) {
					player.OnPause();
					replayMediaPlayers.Add(player);
				}
			}
		}

		static void OnWinWindowEndDragHandler() {
			for(int i = 0; i < replayMediaPlayers.Count; i++) {
				replayMediaPlayers[i].OnPlay();
			}
			replayMediaPlayers.Clear();           
		}

        #endregion

        public IEnumerator CalcBoxCollider()
        {
            yield return 2;
            Transform parent = _itemVideoInst.Root.transform;
            Vector3 position = parent.position;
            Quaternion rotation = parent.rotation;

            parent.position = Vector3.zero;
            parent.rotation = Quaternion.Euler(Vector3.zero);
            List<Renderer> validChildren = new List<Renderer>();
            Vector3 center = Vector3.zero;
            Renderer[] renders = parent.GetComponentsInChildren<Renderer>();
            foreach (Renderer child in renders)
            {
                if (child.GetComponent<ParticleSystem>()== null) //粒子系统排除掉在外
                {
                    center += child.bounds.center;
                    validChildren.Add(child);
                }
            }
            center /= validChildren.Count; // 求中心
            //计算box col的边界
            Bounds bounds = new Bounds(center, Vector3.zero);
            foreach (Renderer child in validChildren)
            {
                bounds.Encapsulate(child.bounds);
            }

            BoxCollider[] boxColliders = parent.GetComponents<BoxCollider>();
            BoxCollider boxCollider;
            if(boxColliders == null || boxColliders.Length == 0)
            {
                boxCollider = parent.gameObject.AddComponent<BoxCollider>();
            } else
            {
                boxCollider = boxColliders[0];
            }

            float scaleX = 1.0f;
            float scaleY = 1.0f;
            float scaleZ = 1.0f;
            boxCollider.size = bounds.size;
            boxCollider.center = bounds.center;

            parent.position = position;
            parent.rotation = rotation;
        }
    }
}
