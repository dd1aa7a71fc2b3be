// Stand-in for DOTween (DG.Tweening): the DO... shortcuts on engine objects; each tween's target is the object it is called on.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        #region Transform

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, x => target.position = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = new Vector3(x.x, target.localPosition.y, target.localPosition.z),
                new Vector3(endValue, 0f, 0f), duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = new Vector3(target.localPosition.x, x.y, target.localPosition.z),
                new Vector3(0f, endValue, 0f), duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Play<Quaternion, Vector3, QuaternionOptions>(target, () => target.eulerAngles, x => target.rotation = x, endValue, duration,
                (a, b, t) => Quaternion.Euler(DOTween.Lerp(a, mode == RotateMode.Fast ? ShorterEnd(a, b) : b, t)));
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Play<Quaternion, Vector3, QuaternionOptions>(target, () => target.localEulerAngles, x => target.localRotation = x, endValue, duration,
                (a, b, t) => Quaternion.Euler(DOTween.Lerp(a, mode == RotateMode.Fast ? ShorterEnd(a, b) : b, t)));
        }

        #endregion

        #region RectTransform

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.anchoredPosition3D, x => target.anchoredPosition3D = x, endValue, duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.anchoredPosition, x => target.anchoredPosition = new Vector2(target.anchoredPosition.x, x.y),
                new Vector2(0f, endValue), duration, snapping);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, snapping);
        }

        #endregion

        #region Material and CanvasGroup

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Play<Color, Color, ColorOptions>(target, () => target.color, x => target.color = x, endValue, duration, DOTween.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, string property, float duration)
        {
            return DOTween.Play<Color, Color, ColorOptions>(target, () => target.GetColor(property), x => target.SetColor(property, x), endValue, duration, DOTween.Lerp);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Play<float, float, FloatOptions>(target, () => target.alpha, x => target.alpha = x, endValue, duration, DOTween.Lerp);
        }

        #endregion

        #region Control by target

        // Kills the tweens started on this target and returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> tweens = TweenManager.ForTarget(target);
            foreach (Tween tween in tweens)
                tween.Kill(complete);
            return tweens.Count;
        }

        // Completes the tweens started on this target and returns how many.
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            List<Tween> tweens = TweenManager.ForTarget(target);
            foreach (Tween tween in tweens)
                tween.Complete();
            return tweens.Count;
        }

        #endregion

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return DOTween.Play<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration,
                (a, b, t) => snapping ? Round(DOTween.Lerp(a, b, t)) : DOTween.Lerp(a, b, t));
        }

        static TweenerCore<Vector2, Vector2, VectorOptions> Vector(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, bool snapping)
        {
            return DOTween.Play<Vector2, Vector2, VectorOptions>(target, getter, setter, endValue, duration,
                (a, b, t) => snapping ? Round(DOTween.Lerp(a, b, t)) : DOTween.Lerp(a, b, t));
        }

        static Vector3 Round(Vector3 v)
        {
            return new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z));
        }

        static Vector2 Round(Vector2 v)
        {
            return new Vector2((float)System.Math.Round(v.x), (float)System.Math.Round(v.y));
        }

        // The end angles moved by whole turns so that each axis turns at most 180 degrees.
        static Vector3 ShorterEnd(Vector3 from, Vector3 to)
        {
            return new Vector3(from.x + Wrap(to.x - from.x), from.y + Wrap(to.y - from.y), from.z + Wrap(to.z - from.z));
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                return angle - 360f;
            if (angle < -180f)
                return angle + 360f;
            return angle;
        }
    }
}
