using UnityEngine;
using UnityEngine.Events;
using ND.PPT.MediaPlayer;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 视频播放服务: the face of one video item's MediaPlayerController that ItemVideo talks to.
    /// </summary>
    public class VideoPlayerService
    {
        private MediaPlayerController _mpCtrl;
        private ItemVideo _item;

        public MediaPlayerController MpCtrl
        {
            get { return _mpCtrl; }
        }

        public Transform CreateMediaPlayer(ItemVideo item, Transform parent, string prefViewPath, string prefControllerPath, string prefPlayerPath)
        {
            _item = item;
            _mpCtrl = new MediaPlayerController();
            return _mpCtrl.Create(item, prefViewPath, prefControllerPath, prefPlayerPath, parent);
        }

        public int iMediaMode
        {
            get { return (int)_mpCtrl.MediaMode; }
            set { _mpCtrl.MediaMode = (MEDIA_MODE)value; }
        }

        public int iStartSetting
        {
            get { return (int)_mpCtrl.StartSetting; }
            set { _mpCtrl.StartSetting = (PLAYING_SETTING)value; }
        }

        public int iFullScreenMode
        {
            get { return _mpCtrl.FullScreenMode; }
            set { _mpCtrl.FullScreenMode = value; }
        }

        public bool bSwitchEffect
        {
            get { return _mpCtrl.IsSwitchEffect; }
            set { _mpCtrl.IsSwitchEffect = value; }
        }

        public bool bLoop
        {
            get { return _mpCtrl.bLoop; }
            set { _mpCtrl.bLoop = value; }
        }

        public bool bCtrlsHide
        {
            get { return _mpCtrl.bCtrlsHide; }
            set { _mpCtrl.bCtrlsHide = value; }
        }

        public int videoStyleID
        {
            get { return _mpCtrl.videoStyleID; }
            set { _mpCtrl.videoStyleID = value; }
        }

        /// <summary>
        /// Through the panel's volume slider, whose change sets the player's volume and the data's.
        /// </summary>
        public void SetVolumn(float volume)
        {
            _mpCtrl.SetVolWithoutEvent(volume);
        }

        public void Play()
        {
            _mpCtrl.DoMediaControl(MediaPlayStates.PLAY);
        }

        public void Pause()
        {
            _mpCtrl.DoMediaControl(MediaPlayStates.PAUSE);
        }

        public void Stop()
        {
            _mpCtrl.DoMediaControl(MediaPlayStates.STOP);
        }

        public void Reset()
        {
            _mpCtrl.Reset();
        }

        public void PrePlay()
        {
            _mpCtrl.PrePlay();
        }

        public void Release()
        {
            _mpCtrl.Release();
        }

        public void SwitchToScreen()
        {
            _mpCtrl.OnListenFullScreenBtnClick();
        }

        public void SwitchToWindows()
        {
            _mpCtrl.OnListenWindowBtnClick();
        }

        public void PreviewVideoStyle(int value)
        {
            _mpCtrl.PreviewVideoStyle(value);
        }

        public void CancelPreviewVideoStyle()
        {
            _mpCtrl.CancelPreviewVideoStyle();
        }

        public void SetCtlPanelVisible(bool value)
        {
            _mpCtrl.SetUIPanelUnable(value);
        }

        public void EnterEditMode()
        {
            _mpCtrl.EnterEditMode();
        }

        public void LeaveEditMode()
        {
            _mpCtrl.LeaveEditMode();
        }

        public void AddWindowBtnClickEvent(UnityAction callback)
        {
            _mpCtrl.MediaPlayerView.AddWindowBtnClickEvent(callback);
        }

        public void AddFullScreenBtnClickEvent(UnityAction callback)
        {
            _mpCtrl.MediaPlayerView.AddFullScreenBtnClickEvent(callback);
        }

        public void AddMoviePlayEndEvent(UnityAction callback)
        {
            _mpCtrl.AddMoviePlayEndEvent(callback);
        }

        public void LoadVideoRes(string path)
        {
            _mpCtrl.LoadVideoRes(path);
        }

        public void ReSetSize()
        {
            _mpCtrl.ReSetSize();
        }

        public void SetCtlPanelTag(string tag)
        {
            AppUtility.SetGameObjectAllChildTag(_mpCtrl.MediaPlayerView.PlayerPanel.transform, tag);
        }

        public event System.Action OnLoadMovieCompletedEvent
        {
            add { _mpCtrl.OnLoadMovieCompletedEvent += value; }
            remove { _mpCtrl.OnLoadMovieCompletedEvent -= value; }
        }

        /// <summary>
        /// Calls back with the item once its video has loaded, at once when it has already.
        /// </summary>
        public void SetAfterLoadCallback(UnityAction<ItemVideo> callback)
        {
            if (_mpCtrl.infoReady)
            {
                callback(_item);
                return;
            }
            System.Action onLoaded = null;
            onLoaded = () =>
            {
                _mpCtrl.OnLoadMovieCompletedEvent -= onLoaded;
                callback(_item);
            };
            _mpCtrl.OnLoadMovieCompletedEvent += onLoaded;
        }

        /// <summary>
        /// The video's size in pixels.
        /// </summary>
        public Vector2 GetVideoSize()
        {
            return _mpCtrl.GetVideoPixelSize();
        }

        public void SetCtrlPanelLayer(int layer)
        {
            foreach (Transform t in _mpCtrl.MediaPlayerView.PlayerPanel.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }
    }
}
