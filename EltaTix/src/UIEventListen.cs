using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    /// <summary>
    /// 给任意对象加指针进入、离开、按下回调
    /// </summary>
    public class UIEventListen : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public Action<PointerEventData> onEnter;
        public Action<PointerEventData> onExit;
        public Action<PointerEventData> onDown;

        public static UIEventListen Get(GameObject go)
        {
            return go.GetOrAddComponent<UIEventListen>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onEnter?.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onExit?.Invoke(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onDown?.Invoke(eventData);
        }
    }
}
