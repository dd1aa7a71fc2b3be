/*
 * Request/answer event for locating a UI panel. The one-argument constructor builds a Request with
 * no payload. The four-argument one builds an Answer that carries the RectTransform, which of five
 * panel kinds it is, and a view Type.
 */
using PRIRAVEXEventBus;
using System;
using UnityEngine;

namespace EltaTix
{
    internal class RequestRectTransformEvent : BaseEvent
    {
        public enum RectTransformType
        {
            Theme,
            TransitionEffect,
            ForegroundDecoration,
            DisplayBoard,
            OpeningAndEndingAnimation
        }
        /// <summary>
        /// Uses the same GUIDE_REQUEST and GUIDE_ANSWER operations as RequestDlgMainBtnEvent.
        /// </summary>
        public static readonly BaseEventType Request = new BaseEventType(EventOperationEnum.GUIDE_REQUEST);
        public static readonly BaseEventType Answer = new BaseEventType(EventOperationEnum.GUIDE_ANSWER);
        public RectTransform rectTransform { get; private set; }
        public RectTransformType rectTransformType { get; private set; }
        public Type viewType { get; private set; }
        /// <summary>
        /// A mismatched type only logs an error. The answer form then leaves rectTransform and
        /// viewType null and rectTransformType at Theme.
        /// </summary>
        public RequestRectTransformEvent(BaseEventType type) : base(type)
        {
            if (type != Request)
            {
                Debug.LogError("事件类型错误");
            }
        }
        public RequestRectTransformEvent(BaseEventType type, RectTransform rectTransform, RectTransformType rectTransformType, Type viewType) : base(type)
        {
            if (type != Answer)
            {
                Debug.LogError("事件类型错误");
            }
            else
            {
                this.rectTransform = rectTransform;
                this.rectTransformType = rectTransformType;
                this.viewType = viewType;
            }
        }
    }
}
