/*
 * Payload-free request event whose type comes from the static Request, built on
 * GUIDE_REQUEST_SCENEPREVIEW.
 */
using PRIRAVEXEventBus;
using UnityEngine;

namespace EltaTix
{
    public class RequestGuideScenePreviewEvent : BaseEvent
    {
        public static readonly BaseEventType Request = new BaseEventType(EventOperationEnum.GUIDE_REQUEST_SCENEPREVIEW);
        public RequestGuideScenePreviewEvent(BaseEventType type) : base(type)
        {
        }
    }
}
