using System;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;

namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// 视频播放器: drives the AVPro MediaPlayer on the same object and reports its readiness, progress,
    /// end and errors. Times are the player's milliseconds.
    /// </summary>
    [RequireComponent(typeof(RenderHeads.Media.AVProVideo.MediaPlayer))]
    public class PPTMediaPlayer : MonoBehaviour, IMediaPlayerCtrl
    {
        /// <summary>
        /// The editor's volume runs from 0 to 10 (5 by default), AVPro's from 0 to 1.
        /// </summary>
        public const float MaxVolume = 10f;

        private readonly UnityEvent _onMovieReady = new UnityEvent();
        private readonly UnityEvent _onMovieReadyOnDemand = new UnityEvent();
        private readonly UnityEvent _onMovieEnd = new UnityEvent();
        private readonly UnityEvent<float> _onProgressChanged = new UnityEvent<float>();
        private readonly UnityEvent<Exception> _onMovieErrorOccurred = new UnityEvent<Exception>();
        private readonly MediaInfo _mediaInfo = new MediaInfo();
        private RenderHeads.Media.AVProVideo.MediaPlayer _player;
        private MediaPlayStates _state = MediaPlayStates.NONE;
        private string _error;
        private bool _loop;
        private float _volume = MaxVolume;

        public UnityEvent OnMovieReady { get { return _onMovieReady; } }
        public UnityEvent OnMovieReadyOnDemand { get { return _onMovieReadyOnDemand; } }
        public UnityEvent OnMovieEnd { get { return _onMovieEnd; } }
        public UnityEvent<float> OnProgressChanged { get { return _onProgressChanged; } }
        public UnityEvent<Exception> OnMovieErrorOccurred { get { return _onMovieErrorOccurred; } }

        public MediaPlayStates CurrentStates { get { return _state; } }
        public MediaInfo mediaInfo { get { return _mediaInfo; } }

        /// <summary>
        /// False rewinds to the first frame when the clip ends.
        /// </summary>
        public bool stayInCurrentFrameWhenPlayBackEnds { get; set; }

        public bool Isloop
        {
            get { return _loop; }
            set
            {
                _loop = value;
                Player.Control.SetLooping(value);
            }
        }

        public float Volume
        {
            get { return _volume; }
            set
            {
                _volume = Mathf.Clamp(value, 0f, MaxVolume);
                Player.Control.SetVolume(_volume / MaxVolume);
            }
        }

        public float SeekTimeMs
        {
            get { return Player.Control.GetCurrentTimeMs(); }
            set { Player.Control.Seek(value); }
        }

        private RenderHeads.Media.AVProVideo.MediaPlayer Player
        {
            get
            {
                if (_player == null)
                {
                    _player = GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
                    _player.Events.AddListener(OnPlayerEvent);
                }
                return _player;
            }
        }

        /// <summary>
        /// The file last loaded.
        /// </summary>
        public string VideoPath { get; private set; }

        public void Load(string path)
        {
            _error = null;
            VideoPath = path;
            Player.OpenVideoFromFile(RenderHeads.Media.AVProVideo.MediaPlayer.FileLocation.AbsolutePathOrURL, path, false);
            // Closing the clip before raised Closed; this one is not ready yet.
            _state = MediaPlayStates.NONE;
        }

        public bool IsError(ref string errorMsg)
        {
            if (_error != null)
            {
                errorMsg = _error;
            }
            return _error != null;
        }

        /// <summary>
        /// Nothing plays before a file is ready; a clip that played to its end starts again.
        /// </summary>
        public void Play()
        {
            if (_state == MediaPlayStates.NONE || _state == MediaPlayStates.Closed)
            {
                return;
            }
            if (_mediaInfo.duration > 0f && SeekTimeMs >= _mediaInfo.duration)
            {
                Player.Control.Rewind();
            }
            Player.Control.Play();
            _state = MediaPlayStates.PLAY;
        }

        public void Pause()
        {
            Player.Control.Pause();
            if (_state == MediaPlayStates.PLAY)
            {
                _state = MediaPlayStates.PAUSE;
            }
        }

        public void Stop()
        {
            Player.Control.Stop();
            if (_state == MediaPlayStates.PLAY || _state == MediaPlayStates.PAUSE)
            {
                _state = MediaPlayStates.STOP;
            }
        }

        public void Rewind(bool pause)
        {
            Player.Control.Rewind();
            if (pause)
            {
                Pause();
            }
        }

        private void Update()
        {
            if (_state == MediaPlayStates.PLAY && _mediaInfo.duration > 0f)
            {
                _onProgressChanged.Invoke(SeekTimeMs / _mediaInfo.duration);
            }
        }

        private void OnPlayerEvent(RenderHeads.Media.AVProVideo.MediaPlayer mp, MediaPlayerEvent.EventType type, ErrorCode code)
        {
            switch (type)
            {
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    _mediaInfo.videoWidth = mp.Info.GetVideoWidth();
                    _mediaInfo.videoHeight = mp.Info.GetVideoHeight();
                    _mediaInfo.duration = mp.Info.GetDurationMs();
                    _mediaInfo.hasVideo = mp.Info.HasVideo();
                    _mediaInfo.hasAudio = mp.Info.HasAudio();
                    _state = MediaPlayStates.STOP;
                    Isloop = _loop;
                    Volume = _volume;
                    _onMovieReady.Invoke();
                    _onMovieReadyOnDemand.Invoke();
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    if (!stayInCurrentFrameWhenPlayBackEnds)
                    {
                        mp.Control.Rewind();
                    }
                    _state = MediaPlayStates.STOP;
                    // Where the clip stays (its start or its last frame) is reported before its end.
                    if (_mediaInfo.duration > 0f)
                    {
                        _onProgressChanged.Invoke(SeekTimeMs / _mediaInfo.duration);
                    }
                    _onMovieEnd.Invoke();
                    break;
                case MediaPlayerEvent.EventType.Closing:
                    _state = MediaPlayStates.Closed;
                    break;
                case MediaPlayerEvent.EventType.Error:
                    _error = string.Format("{0}: {1}", code, mp.m_VideoPath);
                    _state = MediaPlayStates.Closed;
                    _onMovieErrorOccurred.Invoke(new Exception(_error));
                    break;
            }
        }
    }
}
