using PriviZo.ActionComponent.ActionFlip;
using PriviZo.ActionComponent.ActionOpenText;
using PriviZo.ActionComponent.ActionSwingText;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The events the actions raise while they play: start, stop and completion of an action
    /// (template id, unique id), and the steps of the text effects, which the editor draws.
    /// </summary>
    public static class ActionModuleEvent
    {
        public class ActionDataEvent : UnityEvent<ActionData> { }
        public class ActionIdEvent : UnityEvent<string, int> { }
        public class ParamEvent<T> : UnityEvent<T> { }
        public class FontEffectEvent : UnityEvent<GameObject, TextEffectStyle, object, int> { }
        public class FontSizeEvent : UnityEvent<GameObject, float> { }

        public static readonly ActionDataEvent OnReadPlayActionEvent = new ActionDataEvent();
        public static readonly ActionIdEvent OnActionStopEvent = new ActionIdEvent();
        public static readonly ActionIdEvent OnActionCompleteEvent = new ActionIdEvent();

        public static readonly ParamEvent<ActionFadeEnterOut.FadeParam> OnFadeInitEvent = new ParamEvent<ActionFadeEnterOut.FadeParam>();
        public static readonly ParamEvent<ActionFadeEnterOut.FadeParam> OnFadeStartEvent = new ParamEvent<ActionFadeEnterOut.FadeParam>();
        public static readonly ParamEvent<ActionFadeEnterOut.FadeParam> OnFadeStopEvent = new ParamEvent<ActionFadeEnterOut.FadeParam>();

        public static readonly ParamEvent<FlipParam> OnFilpInitEvent = new ParamEvent<FlipParam>();
        public static readonly ParamEvent<FlipParam> OnFilpStartEvent = new ParamEvent<FlipParam>();
        public static readonly ParamEvent<FlipParam> OnFilpStopEvent = new ParamEvent<FlipParam>();

        public static readonly ParamEvent<ActionTextFlowLight.FlowLightParam> OnFlowLightStartEvent = new ParamEvent<ActionTextFlowLight.FlowLightParam>();
        public static readonly ParamEvent<ActionTextFlowLight.FlowLightParam> OnFlowLightUpdateEvent = new ParamEvent<ActionTextFlowLight.FlowLightParam>();
        public static readonly ParamEvent<ActionTextFlowLight.FlowLightParam> OnFlowLightStopEvent = new ParamEvent<ActionTextFlowLight.FlowLightParam>();

        public static readonly ParamEvent<OpenTextParam> OnOpenTextStartEvent = new ParamEvent<OpenTextParam>();
        public static readonly ParamEvent<OpenTextParam> OnOpenTextUpdateEvent = new ParamEvent<OpenTextParam>();
        public static readonly ParamEvent<OpenTextParam> OnOpenTextStopEvent = new ParamEvent<OpenTextParam>();

        public static readonly ParamEvent<SwintTextParam> OnSwingTextStartEvent = new ParamEvent<SwintTextParam>();
        public static readonly ParamEvent<SwintTextParam> OnSwingTextUpdateOneByOneEvent = new ParamEvent<SwintTextParam>();
        public static readonly ParamEvent<SwintTextParam> OnSwingTextUpdateWholeEvent = new ParamEvent<SwintTextParam>();
        public static readonly ParamEvent<SwintTextParam> OnSwingTextStopEvent = new ParamEvent<SwintTextParam>();

        public static readonly FontEffectEvent OnSetFontEffectEvent = new FontEffectEvent();
        public static readonly FontEffectEvent OnStopFontEffectEvent = new FontEffectEvent();
        public static readonly FontSizeEvent OnSetTextFontSizeEvent = new FontSizeEvent();
    }
}
