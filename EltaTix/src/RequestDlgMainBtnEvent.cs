/*
 * Request/answer event for a main-dialog button. The one-argument constructor builds a Request,
 * and the three-argument one builds an Answer carrying the button kind and the Button.
 */
using PRIRAVEXEventBus;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    internal class RequestDlgMainBtnEvent : BaseEvent
    {
        public enum BtnTypeEnum
        {
            PLAY,
            HELP
        }
        public static readonly BaseEventType Request = new BaseEventType(EventOperationEnum.GUIDE_REQUEST);
        public static readonly BaseEventType Answer = new BaseEventType(EventOperationEnum.GUIDE_ANSWER);
        public Button Button { get; private set; }
        public BtnTypeEnum BtnType { get; private set; }
        /// <summary>
        /// A wrong type only logs an error and the event is still built. For the answer form,
        /// BtnType and Button then keep their defaults, PLAY and null.
        /// </summary>
        public RequestDlgMainBtnEvent(BaseEventType type) : base(type)
        {
            if (type != Request)
            {
                Debug.LogError("事件类型错误");
            }
        }
        public RequestDlgMainBtnEvent(BaseEventType type, BtnTypeEnum btnType, Button btn = null) : base(type)
        {
            if (type != Answer)
            {
                Debug.LogError("事件类型错误");
            }
            else
            {
                BtnType = btnType;
                Button = btn;
            }
        }
    }
}
