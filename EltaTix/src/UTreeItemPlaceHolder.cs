/*
 * Animates a placeholder RectTransform's height for tree expand and collapse. StartReduceAction
 * shrinks the height to zero at speed units per second and then destroys the object.
 * StartIncreaseAction grows it from zero to targetHeight. Both stop any running animation first,
 * and action tracks the single active coroutine. Awake records the starting height as targetHeight
 * and sets step to one tenth of it; step is only checked for being positive, while speed sets the
 * rate.
 */
using System.Collections;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 占位元素 用户展开折叠动画
    /// </summary>
    public class UTreeItemPlaceHolder : MonoBehaviour
    {
        private RectTransform rectTrans = null;

        /// <summary>
        /// 历史Coroutine
        /// </summary>
        private Coroutine action = null;

        /// <summary>
        /// 步数   告诉从默认高度收缩到targetHeight的步数
        /// </summary>
        private float step = 0f;

        /// <summary>
        /// 最终高
        /// </summary>
        private float targetHeight = 0f;

        /// <summary>
        /// 变化速度 
        /// </summary>
        private float speed = 800f;

        private void Awake()
        {
            rectTrans = transform as RectTransform;
            //保存原始高度
            targetHeight = rectTrans.sizeDelta.y;
            // For example, a height of 50 gives a step of 5.
            step = targetHeight / 10;
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// 设置每步的长度
        /// </summary>
        /// <param name="actionStep"></param>
        public void SetActionSetp(float actionStep)
        {
            step = actionStep;
        }

        public void SetTargetHeight(float targetHeight)
        {
            this.targetHeight = targetHeight;
        }

        public void StartReduceAction()
        {
            StopAction();
            if (rectTrans != null)
            {
                if (step > 0f)
                {
                    action = StartCoroutine(DoReduceAction());
                }   
            }      
        }

        private IEnumerator DoReduceAction()
        {
            float height = rectTrans.sizeDelta.y;
            while (height > 0)
            {
                yield return new WaitForEndOfFrame();
                // This lowers height and copies the result into a local that shadows the
                // targetHeight field. At speed 800 and 60 fps, about 13.3 is removed per frame, so
                // a height of 40 collapses in about 3 frames.
                float targetHeight = height -= Time.deltaTime * speed;
                if (targetHeight < 0)
                {
                    targetHeight = 0;
                }
                rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.x, targetHeight);
            }
            action = null;
            // The object is destroyed once the height reaches zero, so a reduced placeholder
            // cannot be reused.
            DestroyImmediate(gameObject);
        }

        public void StartIncreaseAction()
        {
            StopAction();
            if (rectTrans != null)
            {
                // A targetHeight of 0, for example from a zero-height rect in Awake, makes the
                // grow request do nothing.
                if (step > 0 && targetHeight > 0)
                {
                    action = StartCoroutine(DoIncreaseAction());
                }   
            }
        }

        private IEnumerator DoIncreaseAction() 
        {
            float heightTemp = 0;
            // Growth always restarts from 0, whatever the current height is.
            rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.x, heightTemp);
            while (heightTemp < targetHeight)
            {
                yield return new WaitForEndOfFrame();
                heightTemp += Time.deltaTime * speed;
                if (heightTemp >= targetHeight)
                {
                    // Clamps so that the final frame lands exactly on targetHeight and the loop
                    // ends.
                    heightTemp = targetHeight;
                }
                rectTrans.sizeDelta = new Vector2(rectTrans.sizeDelta.x, heightTemp);
            }
            
            action = null;
        }

        public void StopAction()
        {
            if (action != null)
            {
                base.StopCoroutine(action);
                // Clearing action lets the next start call know that nothing is running.
                action = null;
            }
        }
    }
}
