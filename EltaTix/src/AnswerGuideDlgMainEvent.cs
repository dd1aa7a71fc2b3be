/*
 * Event that answers a main-dialog guide request, carrying one RectTransform in OpenFileRT for the
 * guide to use.
 */
using PRIRAVEXEventBus;
using UnityEngine;

namespace EltaTix
{
    public class AnswerGuideDlgMainEvent : BaseEvent
    {
        public static readonly BaseEventType Answer = new BaseEventType(EventOperationEnum.GUIDE_ANSWER_REQUEST_DLG_MAIN);
        public AnswerGuideDlgMainEvent(BaseEventType type) : base(type)
        {
        }
        public RectTransform OpenFileRT;
    }
}
