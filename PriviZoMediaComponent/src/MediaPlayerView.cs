/*
 * A self-contained UGUI video player view: it finds its video screen, centre play button and
 * loading/invalid texts under its own hierarchy in Awake, and Init instantiates a separate control
 * panel that most public methods here simply forward to. Init must run before Start, because Start
 * and almost every wrapper dereference PlayerPanel without a null check. Pointer and drag events
 * from both the view and the panel go out through the same delegates. Full screen is entered one
 * frame late: the window layout is first saved into the _window* fields and the rect is moved onto
 * the full-screen canvas. SwitchWindow or SwitchWindowState later restore that layout onto the
 * transform given to SetRawParent. While in window mode, Update keeps the rect sized against its
 * parent's scale through UpdataSize.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

using PriviZo.MediaComponent;

namespace PriviZo.MediaComponent
{

    /// <summary>
    /// 自带控制面板的视频播放器 带有一个UGUI渲染的屏幕
    /// </summary>
    public class MediaPlayerView : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler, IDragHandler, IBeginDragHandler ,IEndDragHandler
    {
        public GameObject styleObject = null;
        public Button playerAreaButton = null;

        /// <summary>
        /// 视频播放屏幕
        /// </summary>
        private EasyMovieUGUI PlayerScreen;
        /// <summary>
        /// Read-only access to the screen component resolved in Awake.
        /// </summary>
        public EasyMovieUGUI PlayerScreenProxy { get { return PlayerScreen; } }
        /// <summary>
        ///在播放遮挡播放图片的边框
        /// </summary>
        private Transform transMediaPlayerBgBorder = null;
        // video in playmode can replay
        private Canvas playBtnCanvas = null;
        /// <summary>
        /// 播放控制面板
        /// </summary>
        [HideInInspector]
        public UIMediaPlayerCtrlPanel PlayerPanel;//视频控制面板

        private Text _txtInvalidHint;
        private Text _txtLoading;
        private Button _mediaPlayerPlayBtn_Playmode;//播放模式中的播放按钮
        /// <summary>
        /// Transform the video rect is reparented back onto when leaving full screen; it must be
        /// set through SetRawParent before SwitchWindowState runs, or that method throws.
        /// </summary>
        private Transform _rawParent;

        public RectTransform mediaRightPanel;

        public RectTransform rectTransform;
        /// <summary>
        /// Rect of the full-screen canvas; fetched in Start and fetched again lazily in
        /// SwitchFullScreen if still null.
        /// </summary>
        private RectTransform _videoCanvas;
        

        /// <summary>
        /// Snapshot of the windowed layout, written by SetWindowProperties just before the rect
        /// moves to the full-screen canvas and read back by SwitchWindow, SwitchWindowState and
        /// ResetTransform; _windowScale stays zero until the first snapshot.
        /// </summary>
        private Vector2 _windowSizeDelta = Vector2.zero;
        private Vector3 _windowAnchorPos3D = Vector3.zero;
        private Vector3 _windowRotation = Vector3.zero;
        private Vector3 _windowPos = Vector3.zero;
        private Vector3 _windowScale = Vector3.zero;
        private Vector3 _windowParentLocalPos3D = Vector3.zero;

        private EventSystem evtSystem;

        /// <summary>
        /// Starts in PLAY_MODE; EnterEditMode and LeaveEditMode switch it, and Update only reveals
        /// the panel by mouse height in PLAY_MODE.
        /// </summary>
        private PPT_MODE _pptMode = PPT_MODE.PLAY_MODE;
        /// <summary>
        /// Length in seconds of every DOTween animation started by this class.
        /// </summary>
        private float duration = 1f;
        /// <summary>
        /// ScreenRatio is the base size that UpdataSize multiplies by the parent's scale;
        /// VideoRatio is the width/height ratio enforced there when FreeRatio is false.
        /// </summary>
        public Vector2 ScreenRatio= Vector2.one;
        public float VideoRatio = 1f;
        /// <summary>
        /// Cleared while in full screen so Update stops resizing the stretched rect; set again in
        /// SwitchWindowState.
        /// </summary>
        private bool _updateSize = true;
        private bool _isPlayVideo = false;//是否正在播放媒体文件
        /// <summary>
        /// Distance in screen pixels from the bottom edge within which the mouse reveals the panel
        /// in full screen.
        /// </summary>
        private float _playerPanelHeight = 170f;
        private bool _Awaking = false;
        public bool FreeRatio = true;

        //播放器回调
        public delegate void OnMediaPlayerDisable();
        /// <summary>
        /// Raised from OnEnable and OnDisable when assigned.
        /// </summary>
        public OnMediaPlayerDisable OnMediaPlayerDisableCallback;
        public delegate void OnMediaPlayerEnable();
        public OnMediaPlayerEnable OnMediaPlayerEnableCallback;

        public delegate void OnPointerEventVideo(PointerEventData eventData);
        public OnPointerEventVideo onPointEnter;
        public OnPointerEventVideo onPointerExit;
        public OnPointerEventVideo onBeginDrag;
        public OnPointerEventVideo onEndDrag;

        /// <summary>
        /// OnSwitchFullScreen fires after the deferred full-screen layout is applied;
        /// OnSwitchWindow fires at the start of SwitchWindowState, before the window layout is
        /// restored.
        /// </summary>
        public UnityAction OnSwitchFullScreen;
        public UnityAction OnSwitchWindow;
        /// <summary>
        /// PPTShowState and IsClickPlayerButton both force the screen visible in
        /// SetPlayerPanelVisible, and IsClickPlayerButton keeps the centre play button hidden
        /// there.
        /// </summary>
        public bool PPTShowState = false;
        public int playerTimes = 0;
        public bool IsClickPlayerButton = false;
        public bool IsAutoPlay = false;
        public bool IsAutoLoopPlay = false;
        public bool IsAutoPlayHide = false;
        public bool IsAutoLoopPlayHide = false;
        /// <summary>
        /// Picks tweened (true) or instant (false) layout changes in SwitchFullScreen and
        /// SwitchWindow.
        /// </summary>
        public bool isSwitchEffect;//是否使用动画
        /// <summary>
        /// Set to true only inside WaitSwitchFullScreen, one frame after SwitchFullScreen is
        /// called, and cleared by SwitchWindowState and PlayInWindow.
        /// </summary>
        public bool isFullScreen;

        /// <summary>
        /// Resolves child references by name and starts with the screen hidden and the play
        /// button's canvas off; a missing child throws here.
        /// </summary>
        private void Awake()
        {
            _Awaking = true;
            evtSystem = EventSystem.current;

            PlayerScreen = AppUtility.FindDeepChildComp<EasyMovieUGUI>(gameObject, "MediaPlayerBg_new", true);
            // Makes the screen graphic a raycast target so pointer events over it reach the
            // enter/exit/drag handlers on this ancestor.
            PlayerScreen.raycastTarget = true;
            _txtInvalidHint = AppUtility.FindDeepChildComp<Text>(PlayerScreen.gameObject, "InvalidHint", true);

            //播放界面中播放按钮表面的图片
            if(transMediaPlayerBgBorder == null)
            {
                transMediaPlayerBgBorder = transform.Find("MediaPlayerBgBorder");
            }

            _txtLoading = transMediaPlayerBgBorder.Find("Loading").GetComponent<Text>();//视频连接出错信息提示

            _mediaPlayerPlayBtn_Playmode = AppUtility.FindDeepChildComp<Button>(gameObject, "MediaPlayerPlayBtn", true);
            // Disabling the button's own Canvas stops it from drawing even while its GameObject is
            // active, until SetBtnCanvasVisible(true) is called.
            playBtnCanvas = _mediaPlayerPlayBtn_Playmode.GetComponent<Canvas>();
            playBtnCanvas.enabled = false;
            rectTransform = GetComponent<RectTransform>();
            // Screen off and loading text on until the caller enables display.
            EnableDisplay(false);
        }

        /// <summary>
        /// Instantiates the control panel prefab from MediaResources, hides it and parents it under
        /// UIFollow, so it lives outside this view's hierarchy. It then subscribes to the panel's
        /// pointer events. If the prefab is null, PlayerPanel stays null.
        /// </summary>
        public void Init(string prefCtrlPanelPath)
        {
            GameObject prefUIMediaPlayerCtrlPanel = MediaResources.MEDIACONTROLPANELUI;//媒体控件预制件
            if (prefUIMediaPlayerCtrlPanel != null)
            {
                GameObject goCtrlPanel = Instantiate(prefUIMediaPlayerCtrlPanel);
                if (goCtrlPanel != null)
                {
                    PlayerPanel = goCtrlPanel.GetComponent<UIMediaPlayerCtrlPanel>();
                }
                else
                {
                    Debug.Log("## Unity Output ## cls:MediaPlayerView func:Init info: mediaplayer Ctrl prefab loading failed");

                }

                if (PlayerPanel != null)
                {
                    PlayerPanel.SetVisible(false);
                    PlayerPanel.transform.SetParent(MediaResources.UIFollow.transform);
                    // SetParent keeps the world transform by default, so the local scale is reset
                    // to one after reparenting.
                    PlayerPanel.transform.localScale = Vector3.one;
                    PlayerPanel.onPointEnter += OnPointerEnterPlayerPanel;
                    PlayerPanel.onPointerExit += OnPointerExitPlayerPanel;
                }
                else
                {
                    Debug.Log("## Unity Output ## cls:MediaPlayerView func:Init info: PlayerPanel get fail!");
                }

            }

        }



        /// <summary>
        /// Runs after Awake (and after Init when Init is called right after instantiation); it
        /// fetches the full-screen canvas and attaches the panel to this view's parent.
        /// </summary>
        void Start()
        {
            _Awaking = false;
            //全屏播放画布
            GameObject goFullScreenCanvas = MediaResources.FullScreenCanvas;
            _videoCanvas = goFullScreenCanvas.GetComponent<RectTransform>();

            // Dereferences PlayerPanel, so Init must already have created it.
            SetPlayerPanelStalk(true);

            if (_videoCanvas == null)
            {
                var go = new GameObject();
            }

        }

        /// <summary>
        /// Per frame, a panel flagged AlwaysVisible is shown and the resize step is skipped.
        /// Otherwise, in PLAY_MODE at full screen, the panel is shown only while the mouse is
        /// within the bottom _playerPanelHeight pixels: a mouse y of 100 shows it, and 400 hides
        /// it. Finally, the rect is resized while _updateSize is set.
        /// </summary>
        void Update()
        {
            if (PlayerPanel == null)
            {
                return;
            }

            if (PlayerPanel.AlwaysVisible)
            {
                PlayerPanel.SetVisible(true);
                return;
            }
            
            if (_pptMode == PPT_MODE.PLAY_MODE)
            {
                if (isFullScreen )
                {
                    if (Input.mousePosition.y <= _playerPanelHeight)
                    {
                        PlayerPanel.SetVisible(true);
                    }
                    else
                    {
                        PlayerPanel.SetVisible(false);
                    }
                }
            }

            if (_updateSize) UpdataSize();
        }

        /// <summary>
        /// The panel is not a child of this object, so it must be unsubscribed and destroyed
        /// explicitly, or it would outlive the view.
        /// </summary>
        private void OnDestroy()
        {
            if (PlayerPanel != null)
            {
                PlayerPanel.onPointEnter -= OnPointerEnterPlayerPanel;
                PlayerPanel.onPointerExit -= OnPointerExitPlayerPanel;

                Destroy(PlayerPanel.gameObject);
                PlayerPanel = null;
            }
        }

        void OnEnable()
        {
            if (OnMediaPlayerEnableCallback != null)
                OnMediaPlayerEnableCallback();
        }

        /// <summary>
        /// Hides the panel because disabling this object does not disable the panel's separate
        /// hierarchy.
        /// </summary>
        void OnDisable()
        {
            if (PlayerPanel != null)
                PlayerPanel.SetVisible(false);
            if (OnMediaPlayerDisableCallback != null)
                OnMediaPlayerDisableCallback();
        }

        #region 事件处理
        /// <summary>
        /// Both enter and exit make this object the EventSystem's selection, then forward the event
        /// to the shared delegate.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (evtSystem != null)
            {
                evtSystem.SetSelectedGameObject(this.gameObject);
            }

            if (onPointEnter != null)
            {
                onPointEnter(eventData);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (evtSystem != null)
            {
                evtSystem.SetSelectedGameObject(this.gameObject);
            }

            if (onPointerExit != null)
            {
                onPointerExit(eventData);
            }

        }

        /// <summary>
        /// Pointer enter and exit on the control panel go out through the same delegates as the
        /// view's own, so listeners cannot tell the two areas apart.
        /// </summary>
        private void OnPointerEnterPlayerPanel(PointerEventData eventData)
        {
            if (onPointEnter != null)
            {
                onPointEnter(eventData);
            }

        }

        private void OnPointerExitPlayerPanel(PointerEventData eventData)
        {
            if (onPointerExit != null)
            {
                onPointerExit(eventData);
            }
        }

        /// <summary>
        /// Left empty; Unity only sends begin-drag and end-drag to an object that also implements
        /// IDragHandler.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {

        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag != null)
            {
                onBeginDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null)
            {
                onEndDrag(eventData);
            }
        }
        #endregion


        /// <summary>
        /// 在播放模式中 添加播放按钮的点击响应
        /// </summary>
        /// <param name="callback"></param>
        public void AddPlayBtnPlaymodeClickEvent(UnityEngine.Events.UnityAction callback)
        {
            if (_mediaPlayerPlayBtn_Playmode != null)
            {
                _mediaPlayerPlayBtn_Playmode.onClick.AddListener(callback);
            }
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
        }
        //递归设置子物体的tag标识
        public void SetChildrenTag(Transform trans, string tag)
        {
            if (trans.childCount > 0)
            {
                for (int i = 0; i < trans.childCount; i++)
                {
                    SetChildrenTag(trans.GetChild(i), tag);
                }
            }
        }

        /// <summary>
        /// 设置面板跟随
        /// </summary>
        /// <param name="stalk"></param>
        public void SetPlayerPanelStalk(bool stalk)
        {
            if (stalk)
            {
                PlayerPanel.StalkTo(transform.parent);
            }
            else
            {
                PlayerPanel.StalkTo(null);
            }
        }

        /// <summary>
        /// In full screen the panel follows this view's own rect, which fills the canvas; in window
        /// mode it follows the parent, as SetPlayerPanelStalk(true) does.
        /// </summary>
        private void UpdatePlayerPanelStalk()
        {
            if (isFullScreen)
            {
                PlayerPanel.StalkTo(GetComponent<RectTransform>());
            }
            else
            {
                PlayerPanel.StalkTo(transform.parent);
            }

        }

        /// <summary>
        /// 启用播放器控制按钮
        /// </summary>
        /// <param name="benable"></param>
        /// <param name="controlpanel"></param>
        public void EnableCtrls(bool benable, bool controlpanel = true)
        {
            if (PlayerPanel != null)
                PlayerPanel.SetEnable(benable, controlpanel);
        }

        /// <summary>
        /// Shows the invalid-source hint and turns off the panel's progress control.
        /// </summary>
        public void EnterInvalidMode()
        {
            if (_txtInvalidHint)
            {
                _txtInvalidHint.gameObject.SetActive(true);
            }

            PlayerPanel.SetProgressDisable();
        }


        /// <summary>
        /// 启用/停用播放器屏幕
        /// </summary>
        /// <param name="benable"></param>
        public void EnableDisplay(bool benable)
        {
            PlayerScreen.gameObject.SetActive(benable);
            if (_txtLoading != null)
            {
                _txtLoading.gameObject.SetActive(!benable);
            }
        }

        /// <summary>
        /// 设置是否开启模糊特效
        /// </summary>
        /// <param name="value"></param>
        public void SetBlurPlay(bool value)
        {           
            if (PlayerScreen)
            {
               PlayerScreen.BlurEffect = value;
            }
        }

        /// <summary>
        /// 设置播放/暂停按钮行为
        /// </summary>
        /// <param name="callback"></param>
        public void AddPlayBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnPlayClickedEvent(callback);
        }
        /// <summary>
        /// 设置暂停按钮行为
        /// </summary>
        /// <param name="callback"></param>
        public void AddPauseBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnPauseClickedEvent(callback);
        }
        /// <summary>
        /// 设置播放进度条拖拽结束后的响应函数
        /// </summary>
        /// <param name="callback"></param>
        public void AddSliderValChangedEvent(UIMediaPlayerCtrlPanel.ProgressChangedEvent callback)//播放进度条的值发生变化
        {
            PlayerPanel.AddSliderProgressValChangedEvent(callback);
        }


        /// <summary>
        /// 添加音量按钮点击响应
        /// </summary>
        /// <param name="callback"></param>
        public void AddVolBtnClickedEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnVolumnClickedEvent(callback);
        }

        /// <summary>
        /// 在播放控制面板中添加音量滚动条值变化的响应函数
        /// </summary>
        /// <param name="callback"></param>
        public void AddVolSliderValChangedEvent(UnityAction<float> callback)
        {
            PlayerPanel.AddSliderVolumnValChangedEvent(callback);
        }

        public void AddVolSliderValManualChangedEvent(UnityAction<float,float> callback)
        {
            PlayerPanel.AddSliderVolumnValManualChangedEvent(callback);
        }

        public void AddVolSilderValChangeStart(UIMediaPlayerCtrlPanel.VideoVolumeEvent e)
        {
            PlayerPanel.onChangeVolumeStart += e;
        }

        public void AddVolSilderValChangeEnd(UIMediaPlayerCtrlPanel.VideoVolumeEvent e)
        {
            PlayerPanel.onChangeVolumeEnd += e;
        }

        /// <summary>
        /// 全屏播放回调
        /// </summary>
        /// <param name="callback"></param>
        public void AddFullScreenBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnFullScreenClickedEvent(callback);
        }

        /// <summary>
        /// 设置窗口播放回调
        /// </summary>
        /// <param name="callback"></param>
        public void AddWindowBtnClickEvent(UnityAction callback)
        {
            PlayerPanel.AddBtnWindowPlayClickedEvent(callback);
        }

        /// <summary>
        /// Shows the centre button in PLAY_MODE only when paused or ended, and always hides it in
        /// other modes. It then sizes the button to fit its container: the button's grandparent in
        /// full screen, its parent otherwise.
        /// </summary>
        public void SetPlayBtnPlayModeVisible(PPT_MODE mode,PlayerState ps)
        {
            if (_mediaPlayerPlayBtn_Playmode == null)
                return;
            if (mode == PPT_MODE.PLAY_MODE)
            {
                _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(ps == PlayerState.psEnd || ps == PlayerState.psPause);
            } else {
                _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(false);
            }

            Vector2 parentSize = Vector2.zero;
            if (_mediaPlayerPlayBtn_Playmode.transform.parent != null)
            {
                if (isFullScreen)
                {
                    if (_mediaPlayerPlayBtn_Playmode.transform.parent.parent != null)
                    {
                        parentSize = (_mediaPlayerPlayBtn_Playmode.transform.parent.parent as RectTransform).sizeDelta;
                    }
                }
                else
                {
                    parentSize = (_mediaPlayerPlayBtn_Playmode.transform.parent as RectTransform).sizeDelta;
                }

            }
      
            var minSize = Mathf.Min(parentSize.x, parentSize.y);
            // A container whose smaller side is under 5 is taken as not laid out yet, so it is
            // measured again one frame later inside _WaitFrame. For example, 0x0 now defers, while
            // 300x80 sizes the button to 80x80 at once.
            if (minSize < 5)
            {
                LordeMex.Task.CreateTask(_WaitFrame(() =>
                {
                    if (_mediaPlayerPlayBtn_Playmode != null && _mediaPlayerPlayBtn_Playmode.transform.parent != null)
                    {
                        if (isFullScreen)
                        {
                            if (_mediaPlayerPlayBtn_Playmode.transform.parent.parent != null)
                            {
                                parentSize = (_mediaPlayerPlayBtn_Playmode.transform.parent.parent as RectTransform).sizeDelta;
                            }
                        }
                        else
                        {
                            parentSize = (_mediaPlayerPlayBtn_Playmode.transform.parent as RectTransform).sizeDelta;
                        }
                        minSize = Mathf.Min(parentSize.x, parentSize.y);
                        SetBtnSize(minSize);
                    }
                }), true);
            }
            else
            {
                SetBtnSize(minSize);
            }
        }
        /// <summary>
        /// video in playmode can replay
        /// </summary>
        /// <param name="isShow"></param>
        public void SetBtnCanvasVisible(bool isShow)
        {
            playBtnCanvas.enabled = isShow;
        }

        /// <summary>
        /// The button is a square of side min(minSize, 100): 80 gives 80x80, and 300 gives 100x100.
        /// </summary>
        void SetBtnSize(float minSize)
        {
            var btnOriginalSize = Vector2.one * 100;
            RectTransform btnRect = null;
            btnRect = _mediaPlayerPlayBtn_Playmode?.transform as RectTransform;
            if (btnRect != null)
            {
                if (minSize >= btnOriginalSize.x)
                {
                    btnRect.sizeDelta = btnOriginalSize;
                }
                else
                {
                    btnRect.sizeDelta = (Vector2.one * minSize);
                }
            }
        }

        /// <summary>
        /// Yields a single frame, then runs the callback if one was given.
        /// </summary>
        IEnumerator _WaitFrame(Action callback)
        {
            yield return null;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// OnPlay, OnPause and OnStop keep _isPlayVideo, the panel state and the centre button in
        /// step. _isPlayVideo later decides whether SwitchWindowState shows the button.
        /// </summary>
        public void OnPlay(PPT_MODE mode)
        {
            _isPlayVideo = true;
            PlayerPanel.SetState(PlayerState.psPlaying);
            SetPlayBtnPlayModeVisible(mode,PlayerState.psPlaying);
            
        }

        public void OnPause(PPT_MODE mode)
        {
            _isPlayVideo = false;
            PlayerPanel.SetState(PlayerState.psPause);
            SetPlayBtnPlayModeVisible(mode, PlayerState.psPause);
          
        }

        /// <summary>
        /// Stop resets the time label and progress to 0 and passes psEnd, so in PLAY_MODE the
        /// centre button is shown for replay.
        /// </summary>
        public void OnStop(PPT_MODE mode)
        {
            SetTimer(0);
            SetProgress(0);
            _isPlayVideo = false;

            PlayerPanel.SetState(PlayerState.psPause);
            SetPlayBtnPlayModeVisible(mode, PlayerState.psEnd);
           
        }

        public void SetVol(float vol)
        {
            PlayerPanel.SetVol(vol);
        }

        public void RemoveVolEvent()
        {
            PlayerPanel.RemoveSliderVolumnValChangedEvent();
        }

        /// <summary>
        /// 从静音恢复到之前的音量值
        /// </summary>
        public void OnRecoverVol()
        {
             PlayerPanel.RecoverVol();
        }


        /// <summary>
        /// 进入编辑状态
        /// </summary>
        public void EnterEditMode()
        {
            SetChildrenTag(transform, "Untagged");

            PlayerPanel.SecondsHide = 0;
            RectTransform videoRect = gameObject.GetComponent<RectTransform>();
            videoRect.DOKill();

            if (isFullScreen)
            {
                SwitchWindowState();
            }
            PlayerPanel.SetScreenMode(false);
            PlayerPanel.SetCanFullScreen(false);
            _pptMode = PPT_MODE.EDIT_MODE;
            SetPlayBtnPlayModeVisible(_pptMode, PlayerState.psPause);
        }


        /// <summary>
        /// Returns to PLAY_MODE with the panel hidden and full screen allowed again; passing
        /// psPause makes the centre button visible.
        /// </summary>
        public void LeaveEditMode(bool bctrlsvisiable)
        {
            if (PlayerPanel == null)
            {
                Debug.Log("## Unity Output ## cls:MediaPlayerView func:LeaveEditMode info:PlayerPanel is Null");
                return;
            }

            PlayerPanel.SetVisible(false);
            SetChildrenTag(transform, "TagVedio");
            PlayerPanel.SetCanFullScreen(true);
            _pptMode = PPT_MODE.PLAY_MODE;

            SetPlayBtnPlayModeVisible(_pptMode, PlayerState.psPause);
        }

        /// <summary>
        /// 设置中间播放按钮可见性
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetPlayerButtonVisible(bool isVisible)
        {
            if (_mediaPlayerPlayBtn_Playmode == null)
            {
                Debug.LogError("_mediaPlayerPlayBtn_Playmode Is Null");
                return;
            }

            _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(isVisible);
        }

        /// <summary>
        /// 设置播放器显示状态
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetPlayerPanelVisible(bool isVisible,bool isAutoPlay,bool isHideWithoutPlaying)
        {
            if (!isHideWithoutPlaying)
                return;
            
            if (!isAutoPlay)
            { 
                IsClickPlayerButton = PPTShowState == false ? IsClickPlayerButton : false;
            }

            if (PPTShowState || IsClickPlayerButton)
            {
                isVisible = true;
            }

            if (PlayerScreen != null)
            {
                // Visibility is applied through the screen colour's alpha (1 or 0), so the screen
                // object stays active.
                Color color = PlayerScreen.color;
                color.a = isVisible ? 1 : 0;
                PlayerScreen.color = color;
            }

            if (IsClickPlayerButton)
            {
                _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(false);
            }
            else
            {
                _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(isVisible);
            }

            if (transMediaPlayerBgBorder != null)
            {
                transMediaPlayerBgBorder.gameObject.SetActive(isVisible);
            }
        }

        #region 播放控制参数接口
        /// <summary>
        /// 设置全屏模式
        /// </summary>
        /// <param name="isFullScreen"></param>
        public void SetFullScreenMode(bool isFullScreen)
        {
            PlayerPanel.SetScreenMode(isFullScreen);
        }

        /// <summary>
        /// 设置播放时间标签值
        /// </summary>
        /// <param name="val"></param>
        public void SetTimer(float val)
        {
            PlayerPanel.SetTimer(val);
        }

        /// <summary>
        /// 设置视频总长度标签的值
        /// </summary>
        /// <param name="val"></param>
        public void SetDuration(float val)
        {
            PlayerPanel.SetTotalTime(val);
        }
        /// <summary>
        /// 设置播放进度值
        /// </summary>
        /// <param name="val"></param>
        public void SetProgress(float val, bool byUser = false)
        {
            PlayerPanel.SetProgress(val, byUser);
        }
        #endregion

        public void SetRawParent(Transform parent)
        {
            _rawParent = parent;
        }

        //设置组件默认属性  该属性用于在全屏与窗口之间切换 以及恢复原始状态下使用
        private void SetWindowProperties()
        {
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            _windowSizeDelta = new Vector2(System.Math.Abs(rectTransform.rect.width), System.Math.Abs(rectTransform.rect.height));
            _windowRotation = new Vector3(rectTransform.localEulerAngles.x, rectTransform.localEulerAngles.y, rectTransform.localEulerAngles.z);
            _windowAnchorPos3D = new Vector3(rectTransform.anchoredPosition3D.x, rectTransform.anchoredPosition3D.y, rectTransform.anchoredPosition3D.z);
            _windowScale = rectTransform.localScale;
            if (rectTransform.parent != null)
            {
                _windowParentLocalPos3D = rectTransform.parent.localPosition;
            }
        }

        /// <summary>
        /// video动画归位
        /// </summary>
        /// <param name="videoItem"></param>
        public void ResetTransform(GameObject videoItem)
        {
            if (videoItem != null)
            {
                var videoRect = videoItem.GetComponent<RectTransform>();

                // A zero saved scale is read as "nothing saved", since SetWindowProperties has
                // not run yet in that case.
                if (videoRect != null && _windowScale != Vector3.zero)
                {
                    videoRect.DOSizeDelta(_windowSizeDelta, duration);
                    videoRect.DOAnchorPos3D(_windowAnchorPos3D, duration);
                    videoRect.DOLocalRotate(_windowRotation, duration);
                    videoRect.DOScale(_windowScale, duration);
                }
            }
        }

        /// <summary>
        /// 切换为全屏
        /// </summary>
        public void SwitchFullScreen(GameObject videoItem)
        {
            if (isFullScreen)
            {
                return;
            }

            if (_videoCanvas == null)
            {
                GameObject goFullScreenCanvas = MediaResources.FullScreenCanvas; 
                _videoCanvas = goFullScreenCanvas.GetComponent<RectTransform>();
            }

            LordeMex.Task.CreateTask(WaitSwitchFullScreen(videoItem), true);
            MediaResources.MediaCamera.depth = 5;
        }

        /// <summary>
        /// After one frame, it turns off per-frame resizing, snapshots the window layout and moves
        /// the rect onto the canvas. It then stretches the anchors to the canvas corners while
        /// keeping the current width and height. Example: a 400x225 rect on a 1920x1080 canvas gets
        /// sizeDelta (-1520,-855), and driving that to zero grows it to fill the canvas.
        /// </summary>
        IEnumerator WaitSwitchFullScreen(GameObject videoItem)
        {
            yield return null;
            if (_videoCanvas != null)
            {
                if (_videoCanvas != null)
                {
                    _updateSize = false;
                    RectTransform videoRect = videoItem.GetComponent<RectTransform>();
                    SetWindowProperties();
                    videoRect.SetParent(_videoCanvas.transform);
                    //保存当前宽高
                    float width = videoRect.rect.width;
                    float height = videoRect.rect.height;
                    videoRect.anchorMax = Vector2.one;
                    videoRect.anchorMin = Vector2.zero;

                    videoRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    videoRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                    if (isSwitchEffect)
                    {
                        videoRect.DOSizeDelta(Vector2.zero, duration);
                        videoRect.DOAnchorPos3D(Vector3.zero, duration);
                        videoRect.DOScale(Vector3.one, duration);
                        videoRect.DOLocalRotate(Vector3.zero, duration);
                    }
                    else
                    {
                        videoRect.sizeDelta = Vector2.zero;
                        videoRect.anchoredPosition3D = Vector3.zero;
                        videoRect.localScale = Vector3.one;
                        videoRect.localEulerAngles = Vector3.zero;
                    }

                    // The flag, panel follow target and panel mode change only now, after the
                    // layout is applied.
                    isFullScreen = true;
                    UpdatePlayerPanelStalk();
                    PlayerPanel.SetScreenMode(true);
                    PlayerPanel.SetVisible(false);
                    if (OnSwitchFullScreen != null) OnSwitchFullScreen();
                }
            }
            yield break;
        }

        /// <summary>
        /// 强行窗口播放
        /// </summary>
        /// <param name="videoItem"></param>
        public void PlayInWindow(GameObject videoItem)
        {
            if (isSwitchEffect)
            { 
                RectTransform videoRect = videoItem.GetComponent<RectTransform>();
            }

            // A full-screen video is first switched back, which restores the rect and its parent.
            if (isFullScreen)
            {
                SwitchWindow(videoItem);
            }
            isFullScreen = false;
            UpdatePlayerPanelStalk();
            PlayerPanel.SetScreenMode(false);
        }



        /// <summary>
        /// Moves anchors to the centre and reapplies the current size, so a full-canvas 1920x1080
        /// rect gets sizeDelta (1920,1080). It then animates to the saved layout, for example
        /// (400,225), and finishes in SwitchWindowState. Without the effect, any tween running on
        /// this rect is completed first.
        /// </summary>
        public void SwitchWindow(GameObject videoItem)
        {
            if (!isFullScreen)
            {
                return;
            }

            RectTransform videoRect = videoItem.GetComponent<RectTransform>();
            //保存当前宽高
            float width = videoRect.rect.width;
            float height = videoRect.rect.height;
            videoRect.anchorMax = Vector2.one * 0.5f;
            videoRect.anchorMin = Vector2.one * 0.5f;
            videoRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            videoRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            if (isSwitchEffect)
            {
                videoRect.DOSizeDelta(_windowSizeDelta, duration);
                videoRect.DOAnchorPos3D(_windowAnchorPos3D, duration);
                videoRect.DOLocalRotate(_windowRotation, duration);

                videoRect.DOScale(_windowScale, duration).OnComplete(() =>
                {
                    SwitchWindowState();
                });
            }
            else
            {
                GetComponent<RectTransform>().DOComplete();
                SwitchWindowState();
            }
        }

        /// <summary>
        /// Applies the saved anchors, size, position, scale and rotation, then reparents with
        /// worldPositionStays false. Local position and rotation are then zeroed, so the rect ends
        /// at _rawParent's origin. UpdataSize afterwards recomputes its size and scale.
        /// </summary>
        private void SwitchWindowState()
        {
            if (OnSwitchWindow != null) OnSwitchWindow();

            RectTransform videoRect = GetComponent<RectTransform>();
            videoRect.anchorMax = Vector2.one * 0.5f;
            videoRect.anchorMin = Vector2.one * 0.5f;
           
            videoRect.sizeDelta = _windowSizeDelta;
            videoRect.anchoredPosition3D = _windowAnchorPos3D;
            videoRect.localScale = _windowScale;
            videoRect.localEulerAngles = _windowRotation;

            PlayerPanel.SetScreenMode(false);
            PlayerPanel.SetVisible(true);

            _rawParent.localPosition = _windowParentLocalPos3D;
            videoRect.SetParent(_rawParent,false);
            videoRect.localPosition = Vector3.zero;
            videoRect.localEulerAngles = Vector3.zero;

            //播放按钮恢复原样
            _mediaPlayerPlayBtn_Playmode.gameObject.SetActive(!_isPlayVideo);
            _updateSize = true;
            isFullScreen = false;
          
            UpdatePlayerPanelStalk();
            UpdataSize();
            MediaResources.MediaCamera.depth = 0;
        }

        /// <summary>
        /// Sets the local scale to the inverse of the parent's absolute scale and the size to the
        /// parent's scale times ScreenRatio; when FreeRatio is false, it trims the longer side to
        /// VideoRatio. Example: parent scale 2 and ScreenRatio (16,9) give sizeDelta (32,18) and
        /// scale (0.5,0.5,1). With VideoRatio 1.5, 32/18 is about 1.78, so the width becomes 18*1.5
        /// = 27.
        /// </summary>
        public void UpdataSize() {
            var _scale = new Vector2(Math.Abs(transform.parent.localScale.x),Math.Abs(transform.parent.localScale.y));
            var _size = new Vector2(_scale.x * ScreenRatio.x, _scale.y * ScreenRatio.y);
            if (_size!= rectTransform.sizeDelta) {
                //保证视频大小按视频比例等比例缩放
                if (!FreeRatio)
                {
                    if (_size.x / _size.y > VideoRatio)
                    {
                        _size.x = _size.y * VideoRatio;
                    }
                    else if (_size.x / _size.y < VideoRatio)
                    {
                        _size.y = _size.x / VideoRatio;
                    }
                }

                rectTransform.sizeDelta = _size;
            }
            rectTransform.localScale = new Vector3(1/_scale.x,1/_scale.y,1);
        }
    }
}
