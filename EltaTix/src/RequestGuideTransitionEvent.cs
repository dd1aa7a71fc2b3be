/*
 * Payload-free request event whose type comes from the static Request, built on
 * GUIDE_REQUEST_TRANSITION.
 */
using PRIRAVEXEventBus;
using UnityEngine;

namespace EltaTix
{
    public class RequestGuideTransitionEvent : BaseEvent
    {
        public static readonly BaseEventType Request = new BaseEventType(EventOperationEnum.GUIDE_REQUEST_TRANSITION);
        public RequestGuideTransitionEvent(BaseEventType type) : base(type)
        {
        }
    }
}
