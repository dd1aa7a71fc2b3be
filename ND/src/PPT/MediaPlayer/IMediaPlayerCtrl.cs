using System;
using UnityEngine.Events;

namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// 播放器控制接口. Times are in milliseconds; Volume runs from 0 to PPTMediaPlayer.MaxVolume.
    /// </summary>
    public interface IMediaPlayerCtrl
    {
        UnityEvent OnMovieReady { get; }
        UnityEvent OnMovieReadyOnDemand { get; }
        UnityEvent OnMovieEnd { get; }
        UnityEvent<float> OnProgressChanged { get; }
        UnityEvent<Exception> OnMovieErrorOccurred { get; }

        MediaPlayStates CurrentStates { get; }
        MediaInfo mediaInfo { get; }
        bool stayInCurrentFrameWhenPlayBackEnds { get; set; }
        bool Isloop { get; set; }
        float Volume { get; set; }
        float SeekTimeMs { get; set; }

        void Load(string path);
        bool IsError(ref string errorMsg);
        void Play();
        void Pause();
        void Stop();
        void Rewind(bool pause);
    }
}
