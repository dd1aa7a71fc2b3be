/*
 * Gives a window a short shake, made with DOTween, when a click lands on its own GameObject rather
 * than on the CanvasGroup content found beneath it. Awake caches the first CanvasGroup in the
 * children. The click handler kills any shake still playing and starts a fresh one. Each loop
 * method chains two tweens and calls itself from the final OnComplete until its counter reaches
 * zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    public class FormBounce : MonoBehaviour, IPointerClickHandler
    {
        private CanvasGroup _canvasGroup;
        Tween _aplphaTween;
        Tween _winBackTween;
        void Awake()
        {
            // GetComponentInChildren also searches this GameObject. If the CanvasGroup is on the
            // root, the click condition can never be true.
            _canvasGroup = transform.GetComponentInChildren<CanvasGroup>();
        }
      
        public void OnPointerClick(PointerEventData eventData)
        {
            // Only clicks whose press target is this object itself trigger the shake, so clicks
            // handled by the content do not.
            if (eventData.pointerPress == gameObject && eventData.pointerPress!= _canvasGroup.gameObject)
            {
                if (_winBackTween != null && _winBackTween.IsPlaying())
                {
                    _winBackTween.Kill();
                }
                LoopWinBack(9);
            }
        }

        /// <summary>
        /// Tweens alpha to 0.99 and back to 1 over 0.1 seconds each, repeated count times.
        /// </summary>
        void LoopAlpha(int count)
        {
            if (_canvasGroup != null)
            {
                _aplphaTween = DOTween.To(() => _canvasGroup.alpha, x => _canvasGroup.alpha = x, 0.99f, 0.1f)
                 .SetEase(Ease.Linear)
                 .OnComplete(() =>
                 {
                     _aplphaTween = DOTween.To(()=>_canvasGroup.alpha,x=> _canvasGroup.alpha =x ,1f,0.1f)
                     .SetEase(Ease.Linear)
                     .OnComplete(() =>
                     {
                         count--;
                         if (count > 0)
                         {
                             LoopAlpha(count);
                         }
                         else
                         {
                             _aplphaTween.Kill();
                         }
                     });
                 });

            }
        }

        /// <summary>
        /// Each cycle tweens the content's localPosition to (0,0,4) and then to (0,0,-4), 0.03
        /// seconds per leg. These are absolute targets, not offsets. With count 9, the shake runs
        /// 18 legs, about 0.54 seconds, before the position snaps back to zero.
        /// </summary>
        void LoopWinBack(int count)
        {
            if (_canvasGroup != null)
            {
                _winBackTween = DOTween.To(() => _canvasGroup.transform.localPosition, vc => _canvasGroup.transform.localPosition = vc, Vector3.forward * 4, 0.03f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    _winBackTween = DOTween.To(()=> _canvasGroup.transform.localPosition, vc=> _canvasGroup.transform.localPosition = vc, Vector3.back * 4, 0.03f)
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        count--;
                        if (count >0)
                        {
                            LoopWinBack(count);
                        }
                        else
                        {
                            _winBackTween.Kill();
                            // Puts the content back at the origin, because the last leg ends at
                            // (0,0,-4).
                            _canvasGroup.transform.localPosition = Vector3.zero;
                        }
                    });
                });

            }
        }
    }
}
