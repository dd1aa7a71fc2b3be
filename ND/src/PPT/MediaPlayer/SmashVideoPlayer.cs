using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ND.PPT.MediaPlayer
{
    /// <summary>
    /// Shows the frames of the AVPro MediaPlayer on the same object on the objects' renderers and the
    /// UI images it is given.
    /// </summary>
    public class SmashVideoPlayer : MonoBehaviour
    {
        public List<GameObject> renderTargets = new List<GameObject>();
        public List<RawImage> renderUGUIs = new List<RawImage>();

        private void LateUpdate()
        {
            var player = GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
            Texture frame = player != null ? player.TextureProducer.GetTexture(0) : null;
            if (frame == null)
            {
                return;
            }
            foreach (var target in renderTargets)
            {
                Renderer render = target != null ? target.GetComponent<Renderer>() : null;
                if (render != null)
                {
                    render.material.mainTexture = frame;
                }
            }
            foreach (var image in renderUGUIs)
            {
                if (image != null)
                {
                    image.texture = frame;
                }
            }
        }
    }
}
