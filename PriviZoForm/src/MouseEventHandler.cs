using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.Form
{
    /// <summary>
    /// 元素的鼠标处理：启用时拖动按指针位移移动元素（停用时不动）；按下、抬起由派生类处理
    /// </summary>
    public class MouseEventHandler : BasicOperation.MouseEventHandler
    {
        public override void OnPointerDownPrecisely(PointerEventData eventData)
        {
        }

        public override void OnPointerUpPrecisely(PointerEventData eventData)
        {
        }

        public override void OnBeginDragPrecisely(PointerEventData eventData)
        {
        }

        public override void OnDragPrecisely(PointerEventData eventData)
        {
            if (!enabled)
            {
                return;
            }
            transform.localPosition += (Vector3)eventData.delta;
        }

        public override void OnEndDragPrecisely(PointerEventData eventData)
        {
        }
    }
}
