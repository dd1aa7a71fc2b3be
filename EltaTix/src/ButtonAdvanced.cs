using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 带指针进入、离开事件的按钮
    /// </summary>
    public class ButtonAdvanced : Button
    {
        [Serializable]
        public class PointerEvent : UnityEvent<PointerEventData>
        {
        }

        public PointerEvent onPointerEnter = new PointerEvent();
        public PointerEvent onPointerExit = new PointerEvent();

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            onPointerEnter.Invoke(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            onPointerExit.Invoke(eventData);
        }
    }
}
