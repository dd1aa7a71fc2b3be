/*
 * Event that answers a transition guide request and carries four RectTransforms filled by the
 * responder; its type comes from the static Answer.
 */
using PRIRAVEXEventBus;
using UnityEngine;

namespace EltaTix
{
    public class AnswerGuideTransitionEvent : BaseEvent
    {
        public static readonly BaseEventType Answer = new BaseEventType(EventOperationEnum.GUIDE_ANSWER_REQUEST_TRANSITION);
        public AnswerGuideTransitionEvent(BaseEventType type) : base(type)
        {
        }
        public RectTransform ToggleRT;
        public RectTransform LeftRT;
        public RectTransform DirectionRT;
        public RectTransform PreviewRT;
    }
}
