// Stand-in for SmashPlayer (SmashPlayer.Src.UnityComponent): the player a SmashPlayController drives; it plays
// the file on the AVPro stand-in's player (time and duration on the frame loop, no decoding).
using RenderHeads.Media.AVProVideo;

namespace SmashPlayer.Src.UnityComponent
{
    public class Player
    {
        private readonly MediaPlayer _media;

        public Player(MediaPlayer media)
        {
            _media = media;
        }

        public PlayState playState { get; internal set; }

        internal bool Open(string url)
        {
            playState = PlayState.None;
            return _media.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, false);
        }

        public void Play()
        {
            if (playState == PlayState.None)
            {
                return;
            }
            if (playState == PlayState.Complete || playState == PlayState.Stopped)
            {
                _media.Control.Rewind();
            }
            _media.Control.Play();
            playState = PlayState.Playing;
        }

        public void Pause()
        {
            _media.Control.Pause();
            if (playState == PlayState.Playing)
            {
                playState = PlayState.Paused;
            }
        }

        public void Stop()
        {
            _media.Control.Stop();
            _media.Control.Rewind();
            if (playState != PlayState.None)
            {
                playState = PlayState.Stopped;
            }
        }

        public void Seek(float timeMs)
        {
            _media.Control.Seek(timeMs);
        }
    }
}
