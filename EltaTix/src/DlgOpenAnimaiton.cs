/*
 * Base for modal dialogs that slide their "Container" in from above and slide it back up before
 * closing. During a slide the container is reparented under a "Mask" rect that is sized 20 units
 * larger than it. OnEnter caches both rects, hides the mask, subscribes to state transitions and
 * registers with ModalProxy. OnExit kills any running tweens and undoes those steps. The two
 * tweener fields double as "is playing" flags. A hide cancels a running show and continues from
 * its current offset.
 */
using SylaTec;
using PriviZo.InputEvent;
using UnityEngine;

using DG.Tweening;
using LordeMex;

namespace EltaTix
{
    public class DlgOpenAnimaiton : DlgModelBase,IModal
    {
        /// <summary>
        /// Slide speed in local units per second: a 250-high container moves in 250 / 500 = 0.5 s.
        /// </summary>
        const float MOVE_SPEED = 500f;
        protected RectTransform _containerRT;
        private RectTransform _maskRT;

        private DG.Tweening.Tweener _playShowTweener = null;
        private DG.Tweening.Tweener _playHideTweener = null;

        protected override void OnEnter()
        {
            base.OnEnter();
            _containerRT = transform.Find("Container") as RectTransform;
            _maskRT = transform.FindDeepChildComponent<RectTransform>("Mask");
            _maskRT.gameObject.SetActive(false);
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
            RegisterModal();
        }

        protected override void OnExit()
        {
            base.OnExit();

            if (_playShowTweener != null)
            {
                _playShowTweener.Pause();
                _playShowTweener.Kill(false);
                _playShowTweener = null;
            }

            if (_playHideTweener != null)
            {
                _playHideTweener.Pause();
                _playHideTweener.Kill(false);
                _playHideTweener = null;
            }

            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            UnregisterModal();
        }

        protected void PlayShowAnimation()
        {
            // Ignored while a hide is running, so showing cannot interrupt a dialog that is
            // closing.
            if (this._playHideTweener != null) return;

            this._maskRT.gameObject.SetActive(true);
            this._maskRT.anchoredPosition = this._containerRT.anchoredPosition;
            float height = this._containerRT.rect.height;
            // The mask is placed on the container and made 20 units larger on each axis. The
            // container is then moved under it, keeping its world position.
            this._maskRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this._containerRT.rect.width + 20);
            this._maskRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this._containerRT.rect.height + 20);
            this._containerRT.SetParent(this._maskRT, true);
            // The container starts one height higher and tweens down by the same height to its
            // resting spot. For example, height 300 starts at y + 300 and reaches y after 0.6 s.
            this._containerRT.anchoredPosition += new Vector2(0f, height);
            this._playShowTweener = this._containerRT.DOLocalMoveY(_containerRT.anchoredPosition.y - height, height / MOVE_SPEED, false).SetEase(Ease.Linear).OnComplete(() => {
                // On completion the container returns to the dialog itself and the mask is hidden.
                // OnKill also clears the field, so IsPlayingShowAnimation turns false after an
                // early kill.
                this._containerRT.SetParent(this.transform, true);
                this._maskRT.gameObject.SetActive(false);
                this._playShowTweener = null;
            }).OnKill(() => this._playShowTweener = null);
        }

        protected virtual void PlayHideAnimation()
        {
            if (this._playHideTweener != null) return;

            float height = 0;
            // When a show is being interrupted, the container is already under the mask. Its
            // current anchored y is taken as the distance to slide.
            if (this._playShowTweener != null)
            {
                height = this._containerRT.anchoredPosition.y;
                this._playShowTweener.Pause();
                // Killed without completing, so the show's OnComplete does not reparent the
                // container. Its OnKill clears _playShowTweener.
                this._playShowTweener.Kill(false);
            }
            else
            {
                this._maskRT.gameObject.SetActive(true);
                this._maskRT.anchoredPosition = this._containerRT.anchoredPosition;
                height = this._containerRT.rect.height;
                this._maskRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this._containerRT.rect.width + 20);
                this._maskRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this._containerRT.rect.height + 20);
                this._containerRT.SetParent(this._maskRT, true);
            }
            // Slides up by height over height / MOVE_SPEED seconds. Completion restores the
            // parent, hides the mask and closes through UIManager. A kill only clears the field
            // and leaves the dialog open.
            this._playHideTweener = this._containerRT.DOLocalMoveY(this._containerRT.anchoredPosition.y + height, height / MOVE_SPEED, false).SetEase(Ease.Linear).OnComplete(() => {
                this._containerRT.SetParent(this.transform, true);
                this._maskRT.gameObject.SetActive(false);
                this._playHideTweener = null;
                this.CloseSelf();
            }).OnKill(()=> {
                this._playHideTweener = null;
            });
        }

        protected bool IsPlayingShowAnimation()
        {
            return this._playShowTweener != null;
        }

        protected bool IsPlayingHideAnimation()
        {
            return this._playHideTweener != null;
        }

        //防止面板加载动画过程中被响应关闭
        protected override void AutoCloseSelf(PriviZo.InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            // A click with no target, or on an object outside this dialog's hierarchy, starts the
            // hide animation. The dialog then closes only when that animation completes.
            bool result = false;
            if (eventinfo.objTarget == null)
            {
                result = true;
            }
            else
            {
                result = !eventinfo.objTarget.transform.IsChildOf(base.transform);
            }
            if (result)//触发
            {
                this.PlayHideAnimation();
            }
        }

        protected void CloseSelf()
        {
            UIManager.Instance.Close(this);
        }

        /// <summary>
        /// Any state transition closes the dialog immediately, without the hide animation.
        /// </summary>
        void OnStateTransition(object sender, StateTransitionEventArgs e) {
            this.CloseSelf();
        }


        #region  IModal接口：模态窗口
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }
        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
        #endregion
    }
}
