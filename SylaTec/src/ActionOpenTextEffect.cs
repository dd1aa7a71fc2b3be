/*
 * Bends the target's 3D text as one whole while an open-text action runs. OnStart finds the text
 * and creates a TextBlendWhole, OnUpdate bends it again at the action's current angle, and OnStop
 * clears it. The text and the blender are kept on the OpenTextParam between calls.
 */
using PriviZo.ActionComponent;
using PriviZo.ActionComponent.ActionOpenText;
using PriviZo.FlyingText3D;

namespace SylaTec
{
    internal class ActionOpenTextEffect
    {
        public static void OnStart(OpenTextParam param)
        {
            if (param == null)
            {
                return;
            }
            TextObjectInfo textInfo = param.Target?.GetComponentInChildren<TextObjectInfo>();
            if (textInfo == null)
            {
                return;
            }
            param.TextInfo = textInfo;
            var text = new TextBlendWhole();
            param.TextBlendWhole = text;
            // The bend is applied at once so the starting angle shows before the first update
            // event.
            text.Blend(textInfo, param.CurrentAngle, BlendDirection.Normal, param.BlendAnchor);
        }

        /// <summary>
        /// Does nothing before OnStart or after OnStop, because TextBlendWhole is then null and the
        /// call short-circuits.
        /// </summary>
        public static void OnUpdate(OpenTextParam param)
        {
            (param?.TextBlendWhole as TextBlendWhole)?.Blend(param.TextInfo as TextObjectInfo, param.CurrentAngle, BlendDirection.Normal, param.BlendAnchor);
        }

        public static void OnStop(OpenTextParam param)
        {
            if (param == null)
            {
                return;
            }
            (param.TextBlendWhole as TextBlendWhole)?.Clear();
            // Set to null so later update events find nothing to bend.
            param.TextBlendWhole = null;
        }



        #region on event happen

        private static bool _isInit = false;

        internal static void Init()
        {
            if (_isInit)
            {
                return;
            }
            ActionModuleEvent.OnOpenTextStartEvent.AddListener(OnStart);
            ActionModuleEvent.OnOpenTextUpdateEvent.AddListener(OnUpdate);
            ActionModuleEvent.OnOpenTextStopEvent.AddListener(OnStop);
            _isInit = true;
        }

        internal static void Release()
        {
            ActionModuleEvent.OnOpenTextStartEvent.RemoveListener(OnStart);
            ActionModuleEvent.OnOpenTextUpdateEvent.RemoveListener(OnUpdate);
            ActionModuleEvent.OnOpenTextStopEvent.RemoveListener(OnStop);
            _isInit = false;
        }

        #endregion
    }
}
