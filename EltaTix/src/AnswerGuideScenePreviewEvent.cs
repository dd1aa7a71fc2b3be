/*
 * Event that answers a scene-preview guide request: the responder fills four RectTransforms and
 * two callbacks, and the guide reads them.
 */
using PRIRAVEXEventBus;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public class AnswerGuideScenePreviewEvent : BaseEvent
    {
        public static readonly BaseEventType Answer = new BaseEventType(EventOperationEnum.GUIDE_ANSWER_REQUEST_SCENEPREVIEW);
        public AnswerGuideScenePreviewEvent(BaseEventType type) : base(type)
        {
        }
        public RectTransform Bg2RT;
        public RectTransform SceneRT;
        public RectTransform DetailRT;
        public RectTransform ApplyRT;
        public Action UpAction;
        public Action DownAction;
    }
}
