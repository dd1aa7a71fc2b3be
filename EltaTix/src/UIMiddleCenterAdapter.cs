/*
 * Keeps a UI element centred in its parent. On Awake and on every resolution change, it switches
 * exact centre anchors to top-left. It then sets the anchored position to half the parent's width
 * and minus half its height. The resolution subscription is removed in OnDestroy.
 */
using SylaTec;
using PriviZo.InputEvent;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace EltaTix
{
    /// <summary>
    /// 将UI锚点设置为中心点(分辨率自适应只需要设置parent)
    /// </summary>
    internal class UIMiddleCenterAdapter : MonoBehaviour
    {
        private void Awake()
        {
            UIResolutionViewer.Instance.OnResolutionChanged += Instance_OnResolutionChanged;
            this.FixMiddleCenter();
        }
        private void Instance_OnResolutionChanged(object sender, EventArgs e)
        {
            this.FixMiddleCenter();
        }
        private void OnDestroy()
        {
            UIResolutionViewer.Instance.OnResolutionChanged -= Instance_OnResolutionChanged;
        }


        /// <summary>
        /// 校正UI可移动窗口容器的位置：设置为屏幕中心
        /// </summary>
        private void FixMiddleCenter()
        {
            if (transform.parent != null && transform.parent is RectTransform && transform is RectTransform )
            {
                RectTransform parentRT = transform.parent as RectTransform;
                RectTransform targetRT = transform as RectTransform;

                try
                {
                    // Only exact centre anchors are converted; any other anchors are kept, and the
                    // position below is measured from them.
                    if (targetRT.anchorMin.x == 0.5 && targetRT.anchorMin.y == 0.5 && targetRT.anchorMax.x == 0.5 && targetRT.anchorMax.y == 0.5)
                    {
                        targetRT.anchorMin = new Vector2(0, 1);
                        targetRT.anchorMax = new Vector2(0, 1);
                    }
                    // With top-left anchors, a 1920x1080 parent gives (960, -540); both values are
                    // rounded to whole units.
                    float x = Mathf.RoundToInt(parentRT.rect.width / 2f);
                    float y = -Mathf.RoundToInt(parentRT.rect.height / 2f);

                    if (targetRT.anchoredPosition.x != x || targetRT.anchoredPosition.y != y)
                    {
                        targetRT.anchoredPosition = new Vector2(x, y);
                    }
                }
                catch
                {
                }
                
            }
        }
    }
}
