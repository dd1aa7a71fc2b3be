/*
 * Wraps a PPTMediaPlayer, re-raises its ready, end, error and progress events through its own
 * UnityEvents, and serializes loads. While a load is in flight, a further Load only records the
 * latest path in _nextVideoName. When the player reports ready or an error, the handler either
 * finishes the load or starts the queued one. Play and Replay are ignored until the in-flight load
 * completes. Dispose detaches the four listeners added in the constructor, and Stop restores the
 * RawImage texture captured at construction.
 */
using System;
using UnityEngine;
using ND.PPT.MediaPlayer;
using SmashPlayer.Src.UnityComponent;
using UnityEngine.Events;
using PriviZo;
using UnityEngine.UI;


namespace EltaTix
{
    public class PPTMediaPlayerWarp : IDisposable
    {
        private PPTMediaPlayer _pptMediaPlayer;

        /// <summary>
        /// 加载视频完成事件
        /// </summary>
        public UnityEvent OnMovieReady = new UnityEvent();

        /// <summary>
        /// 播放完成事件
        /// </summary>
        public UnityEvent OnMovieEnd = new UnityEvent();

        /// <summary>
        /// 播放出错事件
        /// </summary>
        public ExceptionUnityEvent OnMovieErrorOccurred = new ExceptionUnityEvent();

        /// <summary>
        /// 播放进度变化事件
        /// </summary>
        public FloatUnityEvent OnProgressChanged = new FloatUnityEvent();

        /// <summary>
        /// True from Load until a ready event arrives with nothing queued (or with the queued path
        /// already loaded), or until an error arrives with nothing queued.
        /// </summary>
        private bool _isLoadingVideo;
        /// <summary>
        /// Latest path requested during a load; each new request overwrites the previous one.
        /// </summary>
        private string _nextVideoName;
        /// <summary>
        /// Texture of the player's RawImage at construction, or null when there is no RawImage;
        /// Stop puts it back.
        /// </summary>
        private Texture _defaultTexture;

        public bool IsLoadingVideo
        {
            get => _isLoadingVideo;
        }

        public MediaPlayStates CurrentStates
        {
            // Reports Closed when no player is held.
            get => _pptMediaPlayer?.CurrentStates ?? MediaPlayStates.Closed;
        }

        public bool Isloop
        {
            get { return _pptMediaPlayer?.Isloop ?? false; }
            set
            {
                if (_pptMediaPlayer != null)
                    _pptMediaPlayer.Isloop = value;
            }
        }

        public class ExceptionUnityEvent : UnityEvent<Exception> { }
        public class FloatUnityEvent : UnityEvent<float> { }

        /// <summary>
        /// The player and its SmashPlayController are dereferenced directly, so both must exist;
        /// playOnLoaded is enabled on that controller.
        /// </summary>
        public PPTMediaPlayerWarp(PPTMediaPlayer pptMediaPlayer)
        {
            _pptMediaPlayer = pptMediaPlayer;
            _pptMediaPlayer.GetComponent<SmashPlayController>().playOnLoaded = true;

            _defaultTexture = _pptMediaPlayer.GetComponent<RawImage>()?.texture;
            
            _pptMediaPlayer.OnMovieReady.AddListener(OnMovieReadyEvent);
            _pptMediaPlayer.OnMovieEnd.AddListener(OnMovieEndEvent);
            _pptMediaPlayer.OnMovieErrorOccurred.AddListener(OnMovieErrorOccurredEvent);
            _pptMediaPlayer.OnProgressChanged.AddListener(OnProgressChangedEvent);
        }

        public void Dispose()
        {
            if (_pptMediaPlayer == null)
                return;

            _pptMediaPlayer.OnMovieReady.RemoveListener(OnMovieReadyEvent);
            _pptMediaPlayer.OnMovieEnd.RemoveListener(OnMovieEndEvent);
            _pptMediaPlayer.OnMovieErrorOccurred.RemoveListener(OnMovieErrorOccurredEvent);
            _pptMediaPlayer.OnProgressChanged.RemoveListener(OnProgressChangedEvent);
        }

        public PPTMediaPlayer GePlayer()
        {
            return _pptMediaPlayer;
        }

        public void SetActive(bool active)
        {
            _pptMediaPlayer?.gameObject.SetActive(active);
        }

        public void Load(string videoPath)
        {
            if (string.IsNullOrEmpty(videoPath) || _pptMediaPlayer == null)
                return;
            
            if (_isLoadingVideo)
            {
                _nextVideoName = videoPath;
                return;
            }

            _isLoadingVideo = true;
            // The seek position is reset to zero before each direct load.
            _pptMediaPlayer.SeekTimeMs = 0;
            _pptMediaPlayer.Load(videoPath);
        }

        public void Play()
        {
            if (_isLoadingVideo)
                return;
            
            _pptMediaPlayer?.Play();

        }

        public void Replay()
        {
            if (_isLoadingVideo)
                return;

            _pptMediaPlayer?.Rewind(false);
            _pptMediaPlayer?.Play();
        }

        public void Stop()
        {
            if (_pptMediaPlayer != null)
            {
                _pptMediaPlayer.Stop();
                _pptMediaPlayer.GetComponent<RawImage>().texture = _defaultTexture; //回到背景图。回位就不显示前一个视频最后一帧。
            }
            // Clearing the queue means a pending ready event finishes the current load instead of
            // chaining to another one.
            _nextVideoName = null;
        }

        private void OnMovieReadyEvent()
        {
            // A ready event is final when nothing is queued or the queued path equals the loaded
            // one. Example: Load(a), then Load(b) while a is still loading; a's ready event sees b
            // queued and loads b, and _isLoadingVideo stays true until b's ready event arrives.
            if (string.IsNullOrEmpty(_nextVideoName) || _nextVideoName.Equals(_pptMediaPlayer.VideoPath))
            {
                _isLoadingVideo = false;
                OnMovieReady?.Invoke();
            }
            else
            {
                _pptMediaPlayer.Load(_nextVideoName);
            }

            // The queue is cleared on both branches; a Load arriving during the chained load
            // queues its path again.
            _nextVideoName = null;
        }

        private void OnMovieEndEvent()
        {
            OnMovieEnd?.Invoke();
        }

        private void OnProgressChangedEvent(float progress)
        {
            OnProgressChanged?.Invoke(progress);
        }
        
        private void OnMovieErrorOccurredEvent(Exception ex)
        {
            // With nothing queued, the error is raised and loading ends. Otherwise the error is
            // not raised, the queued path is loaded instead, and _isLoadingVideo stays true.
            if (string.IsNullOrEmpty(_nextVideoName))
            {
                _isLoadingVideo = false;
                OnMovieErrorOccurred?.Invoke(ex);
            }
            else
            {
                _pptMediaPlayer.Load(_nextVideoName);
                _nextVideoName = null;
            }
        }
    }
}
