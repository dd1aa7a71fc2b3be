using System.Collections;
using System.IO;
using ND.PPT.MediaPlayer;
using PRIRAVEXCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 音频元素: an audio file on a page, played by its own player with a control panel that shows
    /// while the item is selected.
    /// </summary>
    public class ItemAudio : BaseInstance
    {
        [Regardless]
        private PPTMediaPlayer _player;
        [Regardless]
        private UIMediaPlayerCtrlPanel _panel;
        private UnityAction _onAudioCreateCompleted;
        [Regardless]
        private bool _isReady;

        /// <summary>
        /// Raised when an audio file fails to load.
        /// </summary>
        public static UnityAction<System.Exception, ItemAudio> OnLoadError { get; set; }

        /// <summary>
        /// Called one frame after the item is created.
        /// </summary>
        public UnityAction OnAudioCreateCompletedCallback
        {
            get { return _onAudioCreateCompleted; }
            set { _onAudioCreateCompleted = value; }
        }

        /// <summary>
        /// The control panel; null until created, or when the panel's prefab is missing.
        /// </summary>
        public UIMediaPlayerCtrlPanel AudioController
        {
            get { return _panel; }
        }

        public AudioStartType StartType
        {
            get { return ItemDataAudio.startType; }
            set { ItemDataAudio.startType = value; }
        }

        public bool IsLoop
        {
            get { return ItemDataAudio.isLoop; }
            set
            {
                ItemDataAudio.isLoop = value;
                if (_player != null)
                {
                    _player.Isloop = value;
                }
            }
        }

        public bool IsCrossPPTPlay
        {
            get { return ItemDataAudio.isCrossPPTPlay; }
            set { ItemDataAudio.isCrossPPTPlay = value; }
        }

        public bool IsHideWhenPlay
        {
            get { return ItemDataAudio.isHideWhenPlay; }
            set { ItemDataAudio.isHideWhenPlay = value; }
        }

        public ItemDataAudio ItemDataAudio
        {
            get { return base.Data as ItemDataAudio; }
        }

        public ItemAudio(ItemDataAudio data)
        {
            base.Data = data;
        }

        public ItemAudio(ItemDataAudio data, UnityAction onAudioCreateCompleted)
        {
            base.Data = data;
            _onAudioCreateCompleted = onAudioCreateCompleted;
        }

        public override void SyncData()
        {
            base.SyncData();
            SyncPlace();
        }

        public override void Create(GameObject parent)
        {
            if (Root == null)
            {
                // Shown as its icon, a rect of the data's size (the editor sizes the audio's collider to it).
                Root = new GameObject("Audio=" + Data.Id, typeof(RectTransform));
                Root.GetComponent<RectTransform>().sizeDelta = new Vector2(Data.Width, Data.Height);
                Root.transform.SetParent(parent != null ? parent.transform : null, false);
                Root.transform.localPosition = Data.LocalPosition;
                Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
                Root.transform.localScale = Data.LocalScale;
                _player = Root.AddComponent<PPTMediaPlayer>();
                _player.Isloop = ItemDataAudio.isLoop;
                _player.Volume = ItemDataAudio.volume;
                _player.OnMovieReady.AddListener(OnAudioReady);
                _player.OnProgressChanged.AddListener(OnProgressChanged);
                _player.OnMovieEnd.AddListener(() => _panel.SetState(PlayerState.psEnd));
                _player.OnMovieErrorOccurred.AddListener(OnAudioError);

                GameObject panelPrefab = MediaResources.MEDIACONTROLPANELUI;
                if (panelPrefab != null)
                {
                    _panel = Object.Instantiate(panelPrefab).GetComponent<UIMediaPlayerCtrlPanel>();
                    _panel.transform.SetParent(MediaResources.UIFollow.transform);
                    _panel.StalkTo(Root.transform);
                    _panel.SetCanFullScreen(false);
                    _panel.SetVol(ItemDataAudio.volume);
                    _panel.AddBtnPlayClickedEvent(() => PlayOrPause(true));
                    _panel.AddBtnPauseClickedEvent(() => PlayOrPause(false));
                    _panel.AddSliderVolumnValChangedEvent(v => { _player.Volume = v; ItemDataAudio.volume = v; });
                    _panel.AddSliderVolumnValManualChangedEvent((o, n) => MediaModuleEvent.AudioVolumeManualChanged.Invoke(this, o, n));
                    _panel.AddSliderProgressValChangedEvent((v, byUser) => _player.SeekTimeMs = v * _player.mediaInfo.duration);
                    _panel.SetVisible(false);
                }

                if (!string.IsNullOrEmpty(Data.AbsolutePath) && File.Exists(Data.AbsolutePath))
                {
                    _player.Load(Data.AbsolutePath);
                }
                else
                {
                    Debug.Log("## Unity Output ## cls:ItemAudio func:Create info: audio file does not exist " + Data.AbsolutePath);
                }
                ItemManager.Instance.AddItemAudio(Root, this);
                Task.CreateTask(AudioDelayCompleted(), true);
            }
            base.Create(parent);
        }

        public override void Destroy()
        {
            if (Root != null)
            {
                ItemManager.Instance.RemoveItemAudio(Root);
                if (_panel != null)
                {
                    Object.Destroy(_panel.gameObject);
                }
                Object.Destroy(Root);
            }
        }

        public void SetMediaPlrCtrlsVisible(bool value)
        {
            if (_panel != null)
            {
                _panel.SetVisible(value);
            }
        }

        /// <summary>
        /// Plays the audio; false while it is not loaded yet.
        /// </summary>
        public bool Play()
        {
            if (_player == null || !_isReady)
            {
                return false;
            }
            PlayOrPause(true);
            return true;
        }

        public void Stop()
        {
            if (_player != null)
            {
                _player.Stop();
            }
            if (_panel != null)
            {
                _panel.SetState(PlayerState.psEnd);
            }
        }

        /// <summary>
        /// Deactivating also hides the control panel, but activating does not show it again.
        /// </summary>
        public void SetActive(bool active)
        {
            if (Root != null)
            {
                Root.SetActive(active);
            }
            if (!active)
            {
                SetMediaPlrCtrlsVisible(false);
            }
        }

        private void OnAudioError(System.Exception e)
        {
            if (OnLoadError != null)
            {
                OnLoadError(e, this);
            }
        }

        private IEnumerator AudioDelayCompleted()
        {
            yield return new WaitForEndOfFrame();
            if (_onAudioCreateCompleted != null)
            {
                _onAudioCreateCompleted();
            }
        }

        /// <summary>
        /// An audio set to start by itself plays once it is ready.
        /// </summary>
        private void OnAudioReady()
        {
            _isReady = true;
            if (_panel != null)
            {
                _panel.SetTotalTime(_player.mediaInfo.duration);
            }
            if (ItemDataAudio.startType == AudioStartType.auto)
            {
                PlayOrPause(true);
            }
        }

        private void OnProgressChanged(float progress)
        {
            if (_panel != null)
            {
                _panel.SetTimer(_player.SeekTimeMs);
                _panel.SetProgress(progress, false);
            }
        }

        private void PlayOrPause(bool play)
        {
            if (play)
            {
                _player.Play();
            }
            else
            {
                _player.Pause();
            }
            if (_panel != null)
            {
                _panel.SetState(_player.CurrentStates == MediaPlayStates.PLAY ? PlayerState.psPlaying : PlayerState.psPause);
            }
            if (MediaModuleEvent.OnPlayOrPauseAudioAction != null)
            {
                MediaModuleEvent.OnPlayOrPauseAudioAction(this, play);
            }
        }
    }
}
