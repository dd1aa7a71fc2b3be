// Stand-in for SmashPlayer (SmashPlayer.Src.UnityComponent): the video output. Loaded on its own it opens the file on
// the AVPro stand-in's player and, once the size is known, creates the (blank) frame texture and shows it on its targets.
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SmashPlayer.Src.UnityComponent
{
    public class SmashVideoPlayer : MonoBehaviour
    {
        public List<GameObject> renderTargets = new List<GameObject>();
        public List<RawImage> renderUGUIs = new List<RawImage>();
        public UnityEvent onTextureCreated = new UnityEvent();

        public Texture2D texture { get; private set; }

        public void Load(string url)
        {
            MediaPlayer media = gameObject.GetComponent<MediaPlayer>() ?? gameObject.AddComponent<MediaPlayer>();
            media.Events.AddListener(OnMediaEvent);
            media.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, url, false);
        }

        private void OnMediaEvent(MediaPlayer media, MediaPlayerEvent.EventType type, ErrorCode error)
        {
            if (type != MediaPlayerEvent.EventType.ReadyToPlay || !media.Info.HasVideo())
            {
                return;
            }
            texture = new Texture2D(media.Info.GetVideoWidth(), media.Info.GetVideoHeight());
            foreach (var target in renderTargets)
            {
                Renderer render = target != null ? target.GetComponent<Renderer>() : null;
                if (render != null)
                {
                    render.material.mainTexture = texture;
                }
            }
            foreach (var image in renderUGUIs)
            {
                if (image != null)
                {
                    image.texture = texture;
                }
            }
            onTextureCreated.Invoke();
        }
    }
}
