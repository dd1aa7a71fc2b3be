using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace GestureFX
{
    /// <summary>
    /// Plays image files one after another on the Image of its object, FPS frames a second; Init
    /// loads the frames and starts playing from the first.
    /// </summary>
    public class SequenceFrameAnimation : MonoBehaviour
    {
        public bool Loop = false;
        public bool SetNativeSize = true;
        public float FPS = 30;

        private Image _image;
        private List<Sprite> _frames = new List<Sprite>();
        private float _time = 0;
        private int _frame = -1;
        private bool _playing = false;

        /// <summary>
        /// Paths that are missing or not an image are skipped.
        /// </summary>
        public void Init(string[] paths)
        {
            _frames.Clear();
            if (paths != null)
            {
                for (int i = 0; i < paths.Length; i++)
                {
                    if (!File.Exists(paths[i]))
                    {
                        continue;
                    }
                    Texture2D tex = new Texture2D(2, 2);
                    if (tex.LoadImage(File.ReadAllBytes(paths[i])))
                    {
                        _frames.Add(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
                    }
                }
            }
            Play();
        }

        public void Play()
        {
            _time = 0;
            _frame = -1;
            _playing = _frames.Count > 0;
            if (_playing)
            {
                ShowFrame(0);
            }
        }

        private void Update()
        {
            if (!_playing || FPS <= 0)
            {
                return;
            }
            _time += Time.deltaTime;
            int frame = (int)(_time * FPS);
            if (frame >= _frames.Count)
            {
                if (Loop)
                {
                    frame %= _frames.Count;
                    _time = frame / FPS;
                }
                else
                {
                    frame = _frames.Count - 1;
                    _playing = false;
                }
            }
            ShowFrame(frame);
        }

        private void ShowFrame(int frame)
        {
            if (frame == _frame)
            {
                return;
            }
            _frame = frame;
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            if (_image != null)
            {
                _image.sprite = _frames[frame];
                if (SetNativeSize)
                {
                    _image.SetNativeSize();
                }
            }
        }
    }
}
