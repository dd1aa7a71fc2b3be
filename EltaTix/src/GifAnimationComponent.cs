/*
 * Plays a frame-by-frame sprite animation on a bound RawImage. SetCover and SetPlayerList load
 * sprites through VideoMenuBar.LoadAsset, appending ".png" to each name. Play restarts a coroutine
 * that shows the next frame while _isStart is set. When Duration is not -1, a UniRx timer stops
 * playback after Duration seconds and shows the cover, so SetPlayerList, and SetCover for a timed
 * run, must come before Play. OnDestroy disposes the timer and stops the coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

//---------------
//由于这边要实现gif动画的播放  与其复杂化使用通过(A.B(C))获取的图片资源 还不如固定资源的导入名称 因此投机取巧直接实现
//仅只用与视频组件这边的gif实现展示
//-----
namespace EltaTix
{
    public class GifAnimationComponent : MonoBehaviour
    {
        [TransformBind("RawImage", typeof(RawImage))]
        private RawImage _playCanvas;
        private bool _isStart;
        private int _playIndex;
        private float _playDuration;
        private Sprite _coverSprit;
        private Sprite[] _playSprites;
        private WaitForSeconds _waitSeconds;
        public float Duration { get; set; }
        private IDisposable _durationTime;
        private void Awake()
        {
            // _playCanvas is assigned nowhere else here, so it depends on this call reading its
            // TransformBind attribute.
            UiBind.AutoSetField(this, this.transform);
        }

        /// <summary>
        /// 设置封面
        /// </summary>
        /// <param name="coverName"></param>
        public void SetCover(string coverName)
        {
            this._coverSprit = VideoMenuBar.LoadAsset<Sprite>(String.Format("{0}.png", coverName));
        }

        /// <summary>
        /// 设置播放列表
        /// </summary>
        /// <param name="lists"></param>
        public void SetPlayerList(string[] lists)
        {
            this._playSprites = new Sprite[lists.Length];
            for (var x = 0; x < lists.Length; x++)
            {
                var spr = VideoMenuBar.LoadAsset<Sprite>(String.Format("{0}.png", lists[x]));
                this._playSprites[x] = spr; 
            }
        }

        public void Play()
        {
            _playIndex = 0;
            // Each frame is held for 0.15 s plus one extra frame from the trailing yield; for
            // example, 10 sprites loop in a little over 1.5 s.
            _waitSeconds = new WaitForSeconds(0.15f);
            // Each call stops the Playing coroutine already running before starting a new one.
            StopAllCoroutines();
            StartCoroutine(Playing());
            // The previous Play's timer is disposed so that its timeout cannot stop this run.
            if (_durationTime != null)
            {
                _durationTime.Dispose();
                _durationTime = null;
            }

            // Only exactly -1 disables the timeout. Any other value, including the default 0,
            // schedules one.
            if (Math.Abs(Duration - (-1)) > 0)
            {
                _durationTime = UniRx.Observable.Timer(TimeSpan.FromSeconds(Duration)).Subscribe(l =>
                 {
                     this._isStart = false;
                     this._playCanvas.texture = this._coverSprit.texture;
                 });
            }

            // Playback is enabled only after the timer has been set up.
            this._isStart = true;
        }

        IEnumerator Playing()
        {
            while (true)
            {
                if (_isStart)
                {
                    _playCanvas.texture = _playSprites[_playIndex].texture;
                    // Wraps to the start; with 3 sprites the index runs 0, 1, 2, 0.
                    _playIndex = _playIndex < _playSprites.Length - 1 ? _playIndex + 1 : 0;
                    yield return _waitSeconds;
                }
                // While stopped, the loop waits one frame per pass and does not advance the index.
                yield return null;
            }
        }

        private void OnDestroy()
        {
            _isStart = false;
            _waitSeconds = null;
            if (_durationTime != null)
            {
                _durationTime.Dispose();
                _durationTime = null;
            }

            StopAllCoroutines();
        }
    }
}
