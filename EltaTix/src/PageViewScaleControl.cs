/*
 * Keeps one shared instance that sets a Unity RectTransform's sizeDelta, clamping the width to
 * optional bounds first; callers reach it only through Instance.
 */
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// PageView 的缩放动作
    /// </summary>
    internal class PageViewScaleControl
    {
        public static PageViewScaleControl Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops two threads that both passed the outer one from each creating an instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new PageViewScaleControl();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// With the default bounds, a negative width becomes 0. With a minimum of 100, a target of
        /// (50, 20) becomes (100, 20).
        /// </summary>
        public void SetTargetSize(RectTransform transTarget, Vector2 targetSize, float mixWdith = 0f, float maxWidth = 0f)
        {
            if (transTarget != null && transTarget.sizeDelta != targetSize)
            {
                // A negative minimum or a non-positive maximum is skipped, and the maximum is checked
                // only when the minimum did not apply.
                if (mixWdith >= 0 && targetSize.x < mixWdith)       //指定了最小值
                {
                    targetSize = new Vector2(mixWdith, targetSize.y);
                }
                else if (maxWidth > 0 && targetSize.x > maxWidth)  //指定了最大值
                {
                    targetSize = new Vector2(maxWidth, targetSize.y);
                }

                // The size is compared again after clamping, so nothing is assigned when the
                // clamped size already matches.
                if (transTarget.sizeDelta != targetSize)
                {
                    transTarget.sizeDelta = targetSize;
                }
            }
        }


        /// <summary>
        /// Being private, the constructor leaves Instance as the only way to get an object.
        /// </summary>
        private PageViewScaleControl()
        {

        }

        static PageViewScaleControl instance = null;
        static object locker = new object();
    }
}
