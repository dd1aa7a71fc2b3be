// Stand-in for SmashPlayer (SmashPlayer.Src.UnityComponent): loads a file into its player and reports the load, a
// failed load and the end of playback.
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;

namespace SmashPlayer.Src.UnityComponent
{
    public class SmashPlayController : MonoBehaviour
    {
        public SmashVideoPlayer slave;
        public SmashAudioPlayer master;
        public string url;
        public bool playOnLoaded;
        public UnityEvent onInitialized = new UnityEvent();
        public UnityEvent onInitializeFailed = new UnityEvent();
        public UnityEvent onPlayEnd = new UnityEvent();

        public Player player { get; private set; }

        public void OnInitPlayer()
        {
            if (player != null)
            {
                return;
            }
            MediaPlayer media = gameObject.GetComponent<MediaPlayer>() ?? gameObject.AddComponent<MediaPlayer>();
            media.Events.AddListener(OnMediaEvent);
            player = new Player(media);
        }

        public void Load(string path)
        {
            OnInitPlayer();
            url = path;
            player.Open(path);
        }

        public void Play()
        {
            player?.Play();
        }

        public void Pause()
        {
            player?.Pause();
        }

        public void Stop()
        {
            player?.Stop();
        }

        public void Seek(float timeMs)
        {
            player?.Seek(timeMs);
        }

        private void OnMediaEvent(MediaPlayer media, MediaPlayerEvent.EventType type, ErrorCode error)
        {
            switch (type)
            {
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    player.playState = PlayState.Paused;
                    onInitialized.Invoke();
                    if (playOnLoaded)
                    {
                        player.Play();
                    }
                    break;
                case MediaPlayerEvent.EventType.Error:
                    onInitializeFailed.Invoke();
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    player.playState = PlayState.Complete;
                    onPlayEnd.Invoke();
                    break;
            }
        }
    }
}
