/*
 * Keeps a RectTransform at a fixed width-to-height ratio. It checks at Start and then every frame,
 * and resizes when the current ratio differs from the target by more than 0.001. The target comes
 * from SetRatio or, for any side left at zero, from the rect's own size at the first check where
 * that size is positive, so an unset component keeps its starting shape. The fix type chooses
 * which side is kept, and OnFixAction fires after each resize.
 */
using System;
using UnityEngine;

namespace EltaTix
{
    internal class UIRatioFix : MonoBehaviour
    {
        public event Action OnFixAction;

        private RectTransform rectTrans = null;
        public UIRatioFixType radiofixType = UIRatioFixType.Width;
        public float ratioWidth = 0;
        public float ratioHeight = 0;

        /// <summary>
        /// Only its size is read for the new dimensions, and it defaults to this object's rect. The
        /// resize is applied to this object's own rect.
        /// </summary>
        public RectTransform changedRectTrans;

        private void Awake()
        {
            rectTrans = transform as RectTransform;
        }

        // Use this for initialization
        void Start()
        {
            DoFix();
        }

        public void SetFixType(UIRatioFixType fixType)
        {
            radiofixType = fixType;
        }

        public void SetRatio(float width, float height)
        {
            ratioWidth = width;
            ratioHeight = height;
        }

        void OnRectTransformDimensionsChange()
        {
        }

        void Update()
        {
            DoFix();            
        }

        public void DoFix()
        {
            if (rectTrans == null)
            {
                return;
            }

            // Zero or negative sizes are skipped, which also avoids dividing by a zero height
            // below.
            if (rectTrans.rect.width <= 0 || rectTrans.rect.height <= 0)
                return;

            if (ratioWidth == 0)
            {
                ratioWidth = rectTrans.rect.width;
            }

            if (ratioHeight == 0)
            {
                ratioHeight = rectTrans.rect.height;
            }

            if (ratioWidth == 0 || ratioHeight == 0)
                return;

            if (changedRectTrans == null)
            {
                changedRectTrans = rectTrans;
            }

            // For example, a 1000x500 rect with a 16:9 target compares 2.0 with about 1.778 and is
            // resized.
            if (Math.Abs(rectTrans.rect.width / rectTrans.rect.height - ratioWidth / ratioHeight) > 0.001)
            {
                switch (radiofixType)
                {
                    case UIRatioFixType.Width:
                        // Width mode keeps the width, so 1000 wide at 16:9 becomes 1000x562.5.
                        SetSizeWithCurrentAnchors(changedRectTrans.rect.width,
                            changedRectTrans.rect.width * ratioHeight / ratioWidth);
                        break;
                    case UIRatioFixType.Height:
                        // Height mode keeps the height, so 500 high at 16:9 becomes about
                        // 888.9x500.
                        SetSizeWithCurrentAnchors(changedRectTrans.rect.height * ratioWidth / ratioHeight,
                            changedRectTrans.rect.height);
                        break;
                    case UIRatioFixType.Min:
                        {
                            var currentWidth = changedRectTrans.rect.width;
                            var currentHeight = changedRectTrans.rect.height;
                            var currentRatioWidth = currentWidth / ratioWidth;
                            var currentRatioHeight = currentHeight / ratioHeight;
                            // Keeps the side that is smaller relative to the target, so the result
                            // fits inside the current size. For 1000x500 at 16:9, 62.5 is not
                            // below 55.6, so the height is kept and the size becomes about
                            // 888.9x500.
                            if (currentRatioWidth < currentRatioHeight)
                            {
                                SetSizeWithCurrentAnchors(currentWidth,
                                    currentWidth * ratioHeight / ratioWidth);
                            }
                            else
                            {
                                SetSizeWithCurrentAnchors(currentHeight * ratioWidth / ratioHeight,
                                    currentHeight);
                            }
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnFixAction?.Invoke();
            }
        }

        private void SetSizeWithCurrentAnchors(float width, float height)
        {
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }
}
