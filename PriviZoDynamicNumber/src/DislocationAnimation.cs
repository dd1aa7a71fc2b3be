using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.DynamicNumber
{
    /// <summary>
    /// 一位数字的滚动动画：容器沿 y 移到目标位置，每帧通知一次
    /// </summary>
    internal class DislocationAnimation
    {
        public class AnimationUpdateEvent : UnityEvent<DislocationAnimation, DislocationAnimationData> { }

        public AnimationUpdateEvent onUpdate {
            get {
                return _onUpdate;
            }
        }

        private AnimationUpdateEvent _onUpdate = new AnimationUpdateEvent();

        private DislocationAnimationData _data;

        private Tweener _tweener = null;

        public void SetData(DislocationAnimationData data)
        {
            _data = data;
        }

        public void Play()
        {
            Destroy();
            _tweener = _data.tran.DOLocalMoveY(_data.targetYPosition, _data.moveTime).SetEase(_data.ease)
                .OnUpdate(() => _onUpdate.Invoke(this, _data));
        }

        public void Pause()
        {
            if (_tweener != null && _tweener.IsPlaying())
            {
                _tweener.Pause();
            }
        }

        public void GoOn()
        {
            if (_tweener != null && !_tweener.IsPlaying())
            {
                _tweener.TogglePause();
            }
        }

        public void Destroy()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
                _tweener = null;
            }
        }

        /// <summary>
        /// 两段文字中超出一行高度窗口的部分被裁掉：按各自离窗口中心的距离设置裁剪比例
        /// </summary>
        public void SetCullingByPosition()
        {
            Culling(_data.showingText);
            Culling(_data.willShowText);
        }

        private void Culling(Component text)
        {
            if (text == null || _data.workHeight <= 0)
            {
                return;
            }
            var y = _data.tran.localPosition.y + text.transform.localPosition.y;
            DynamicNumberUtility.CullingGameObject(text.gameObject, y > 0, Mathf.Clamp01(Mathf.Abs(y) / _data.workHeight));
        }
    }
}
