/*
 * Gives the fade enter/exit action its editor-side text handling through handlers on the action
 * module's fade events. On init, the target's text component and a movement vector are stored in
 * the fade parameter. On start, the original text is hidden and replaced by a word-split copy,
 * whose word objects and count go back into that parameter. On stop, the copy is destroyed and the
 * original shown again. The parameter is the only state passed between the steps, so they rely on
 * being raised in that order.
 */
using System.Linq;
using PriviZo.ActionComponent;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace SylaTec
{
    /// <summary>
    /// 淡入淡出效果在编辑器上的特殊表现，当作动作归为编辑器
    /// </summary>
    internal class ActionFadeEffect
    {
        /// <summary>
        /// Guards Init so repeated calls do not add the same listeners twice; Release clears it so
        /// Init can subscribe again.
        /// </summary>
        private static bool _isInit = false;
        internal static void Init()
        {
            if (_isInit)
                return;
            ActionModuleEvent.OnFadeInitEvent.AddListener(OnInit);
            ActionModuleEvent.OnFadeStartEvent.AddListener(OnStart);
            ActionModuleEvent.OnFadeStopEvent.AddListener(OnStop);
            _isInit = true;
        }

        internal static void Release()
        {
            ActionModuleEvent.OnFadeInitEvent.RemoveListener(OnInit);
            ActionModuleEvent.OnFadeStartEvent.RemoveListener(OnStart);
            ActionModuleEvent.OnFadeStopEvent.RemoveListener(OnStop);
            _isInit = false;
        }

        public static void OnInit(ActionFadeEnterOut.FadeParam param)
        {
            if (param?.Target == null)
                return;

            param.TextInfo = param.Target.GetComponentInChildren<TextObjectInfo>();
            // Half the vector from the main camera to the target, e.g. camera at (0,0,-10) and
            // target at the origin gives (0,0,5).
            param.MoveDirection = (param.Target.position - CameraManager.MainCamera.transform.position) * 0.5f;
        }

        public static void OnStart(ActionFadeEnterOut.FadeParam param)
        {
            var info = param?.TextInfo as TextObjectInfo;
            if (null == info)
                return;
            info.gameObject.SetActive(false);

            var textInfo = TextInfo.ParseTextInfo(info);
            textInfo.splitWord = true;
            var newGo = FlyingText.GetObject(null, null, textInfo, false);
            newGo.transform.SetParent(info.transform.parent, false);
            newGo.transform.localPosition = info.transform.localPosition;

            var splitWordTextInfo = newGo.GetComponent<TextObjectInfo>();
            if (null == splitWordTextInfo)
                return;

            param.SplitWordTextInfo = splitWordTextInfo;
            // Total words over all lines, e.g. lines of 3 and 2 words give 5.
            param.WordCount = splitWordTextInfo.lineInfos.Sum(t => t.wordInfos.Count);
            param.WordTrans = TextActionUtility.CollectWordsGameObject(splitWordTextInfo).Values.ToList();
        }

        public static void OnStop(ActionFadeEnterOut.FadeParam param)
        {
            if (null == param)
                return;

            var info = param.SplitWordTextInfo as TextObjectInfo;
            if (info != null)
            {
                // Detaching first takes the copy out of the parent's hierarchy at once, since
                // Destroy only removes the object at the end of the frame.
                info.transform.SetParent(null);
                Object.Destroy(info.gameObject);
            }

            (param.TextInfo as TextObjectInfo)?.gameObject.SetActive(true);
        }
    }
}
