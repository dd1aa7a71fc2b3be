using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.Form
{
    /// <summary>
    /// 元素的鼠标处理：按下、抬起与拖动（拖动时按指针位移移动元素）
    /// </summary>
    public class MouseEventHandler : MonoBehaviour
    {
        public bool IsPressed { get; private set; }

        public virtual void OnPointerDownPrecisely(PointerEventData eventData)
        {
            IsPressed = true;
        }

        public virtual void OnPointerUpPrecisely(PointerEventData eventData)
        {
            IsPressed = false;
        }

        public virtual void OnBeginDragPrecisely(PointerEventData eventData)
        {
            IsPressed = true;
        }

        public virtual void OnDragPrecisely(PointerEventData eventData)
        {
            transform.localPosition += (Vector3)eventData.delta;
        }

        public virtual void OnEndDragPrecisely(PointerEventData eventData)
        {
            IsPressed = false;
        }
    }
}
