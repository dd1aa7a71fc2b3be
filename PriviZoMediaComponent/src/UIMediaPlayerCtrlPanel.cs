using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 播放控制面板: play/pause, progress, volume and screen-mode controls under a player, bound by
    /// its prefab. Times are milliseconds; the volume runs over the volume slider's range.
    /// </summary>
    public class UIMediaPlayerCtrlPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public delegate void ProgressChangedEvent(float val, bool userdraging);
        public delegate void VideoVolumeEvent(float value);
        public delegate void OnPointerEventPanel(PointerEventData eventData);

        public Button btnPlay;
        public Button btnPause;
        public Button btnFullScreen;
        public Button btnWindow;
        public Button btnVolume;
        public Slider sliderProgress;
        public Slider sliderVolume;
        public Text txtTimer;
        public Text txtTotalTime;

        /// <summary>
        /// Shown every frame while true, whatever else asks.
        /// </summary>
        public bool AlwaysVisible = false;
        public float SecondsHide = 0;
        public VideoVolumeEvent onChangeVolumeStart;
        public VideoVolumeEvent onChangeVolumeEnd;
        public OnPointerEventPanel onPointEnter;
        public OnPointerEventPanel onPointerExit;

        private bool _ctrlsEnabled = true;
        private bool _canFullScreen = true;
        private bool _fullScreen = false;
        private float _volBeforeMute;
        private float _lastVol;
        private Transform _stalkTarget;
        private event UnityAction<float, float> _volManualChanged;

        private void Awake()
        {
            _lastVol = sliderVolume.value;
            // A change the user makes (not SetVol) is reported with the value before it.
            sliderVolume.onValueChanged.AddListener(v =>
            {
                if (_volManualChanged != null)
                {
                    _volManualChanged(_lastVol, v);
                }
                _lastVol = v;
            });
        }

        private void LateUpdate()
        {
            if (_stalkTarget != null)
            {
                transform.position = _stalkTarget.position;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onPointEnter != null)
            {
                onPointEnter(eventData);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onPointerExit != null)
            {
                onPointerExit(eventData);
            }
        }

        /// <summary>
        /// A panel whose controls are hidden (SetEnable false) stays hidden.
        /// </summary>
        public void ShowControlPanel(bool isShow)
        {
            SetVisible(isShow);
        }

        public void SetVisible(bool visible)
        {
            gameObject.SetActive(visible && _ctrlsEnabled);
        }

        public void SetEnable(bool benable, bool controlpanel)
        {
            _ctrlsEnabled = benable;
            if (controlpanel && !benable)
            {
                SetVisible(false);
            }
        }

        public void StalkTo(Transform target)
        {
            _stalkTarget = target;
        }

        public void SetCanFullScreen(bool canFullScreen)
        {
            _canFullScreen = canFullScreen;
            UpdateScreenButtons();
        }

        public void SetScreenMode(bool fullScreen)
        {
            _fullScreen = fullScreen;
            UpdateScreenButtons();
        }

        private void UpdateScreenButtons()
        {
            btnFullScreen.gameObject.SetActive(_canFullScreen && !_fullScreen);
            btnWindow.gameObject.SetActive(_fullScreen);
        }

        public void SetState(PlayerState state)
        {
            btnPlay.gameObject.SetActive(state != PlayerState.psPlaying);
            btnPause.gameObject.SetActive(state == PlayerState.psPlaying);
        }

        public void SetProgressDisable()
        {
            sliderProgress.interactable = false;
        }

        public void SetTimer(float timeMs)
        {
            txtTimer.text = Helper.GetTimeString(timeMs / 1000f);
        }

        public void SetTotalTime(float timeMs)
        {
            txtTotalTime.text = Helper.GetTimeString(timeMs / 1000f);
        }

        /// <summary>
        /// Only a change by the user reaches the progress listeners (a seek).
        /// </summary>
        public void SetProgress(float val, bool byUser)
        {
            if (byUser)
            {
                sliderProgress.value = val;
            }
            else
            {
                sliderProgress.SetValueWithoutNotify(val);
            }
        }

        /// <summary>
        /// Sets the volume for the volume listeners, not as a change by the user; 0 mutes, and
        /// RecoverVol brings back the volume before.
        /// </summary>
        public void SetVol(float vol)
        {
            if (vol == 0 && sliderVolume.value > 0)
            {
                _volBeforeMute = sliderVolume.value;
            }
            _lastVol = vol;
            UnityAction<float, float> manual = _volManualChanged;
            _volManualChanged = null;
            sliderVolume.value = vol;
            _volManualChanged = manual;
        }

        public float GetVol()
        {
            return sliderVolume.value;
        }

        public void RecoverVol()
        {
            SetVol(_volBeforeMute);
        }

        public void AddBtnPlayClickedEvent(UnityAction callback)
        {
            btnPlay.onClick.AddListener(callback);
        }

        public void AddBtnPauseClickedEvent(UnityAction callback)
        {
            btnPause.onClick.AddListener(callback);
        }

        public void AddBtnFullScreenClickedEvent(UnityAction callback)
        {
            btnFullScreen.onClick.AddListener(callback);
        }

        public void AddBtnWindowPlayClickedEvent(UnityAction callback)
        {
            btnWindow.onClick.AddListener(callback);
        }

        public void AddBtnVolumnClickedEvent(UnityAction callback)
        {
            btnVolume.onClick.AddListener(callback);
        }

        public void AddSliderProgressValChangedEvent(ProgressChangedEvent callback)
        {
            sliderProgress.onValueChanged.AddListener(v => callback(v, true));
        }

        public void AddSliderVolumnValChangedEvent(UnityAction<float> callback)
        {
            sliderVolume.onValueChanged.AddListener(callback);
        }

        public void AddSliderVolumnValManualChangedEvent(UnityAction<float, float> callback)
        {
            _volManualChanged += callback;
        }

        /// <summary>
        /// Drops the volume listeners, the panel's own bookkeeping too.
        /// </summary>
        public void RemoveSliderVolumnValChangedEvent()
        {
            sliderVolume.onValueChanged.RemoveAllListeners();
        }
    }
}
