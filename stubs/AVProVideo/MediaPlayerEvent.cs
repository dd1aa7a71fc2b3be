// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): the event a player raises as its state changes.
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error,
        }
    }
}
