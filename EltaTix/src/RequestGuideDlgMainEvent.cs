/*
 * Payload-free request event whose type comes from the static Request, built on
 * GUIDE_REQUEST_DLG_MAIN.
 */
using PRIRAVEXEventBus;
using UnityEngine;

namespace EltaTix
{
    public class RequestGuideDlgMainEvent : BaseEvent
    {
        public static readonly BaseEventType Request = new BaseEventType(EventOperationEnum.GUIDE_REQUEST_DLG_MAIN);
        public RequestGuideDlgMainEvent(BaseEventType type) : base(type)
        {
        }
    }
}
