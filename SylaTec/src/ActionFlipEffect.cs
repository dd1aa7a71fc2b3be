/*
 * Runs a flip action on 3D text through three event handlers. OnInit finds the text component
 * under the target. OnStart hides that text and builds a per-word copy in its place. OnStop
 * destroys the copy and shows the original again. The handlers share state only through the
 * FlipParam, so they must run in that order, and Init and Release attach and detach them on the
 * shared action events.
 */
using PriviZo.ActionComponent;
using PriviZo.ActionComponent.ActionFlip;
using PriviZo.FlyingText3D;
using System;
using System.Linq;
using UnityEngine;

namespace SylaTec
{
    internal class ActionFlipEffect
    {
        public static void OnInit(FlipParam param)
        {
            if (param == null)
            {
                return;
            }
            // Kept in the untyped field that OnStart and OnStop cast back. It stays null when the
            // target is null or has no such component.
            param.TextInfo = param.Target?.GetComponentInChildren<TextObjectInfo>();
        }

        public static void OnStart(FlipParam param)
        {
            TextObjectInfo textInfo = param?.TextInfo as TextObjectInfo;
            if (textInfo == null)
            {
                return;
            }
            textInfo.gameObject.SetActive(false);
            TextInfo info = TextInfo.ParseTextInfo(textInfo);
            info.splitWord = true;
            var go = FlyingText.GetObject(null, null, info);
            // With worldPositionStays false, the copy gets the same parent and local position as
            // the hidden original, so it takes the original's place.
            go.transform.SetParent(textInfo.transform.parent, false);
            go.transform.localPosition = textInfo.transform.localPosition;
            TextObjectInfo splitWordTextInfo = go.GetComponent<TextObjectInfo>();
            if (splitWordTextInfo == null)
            {
                return;
            }
            param.SplitWordTextInfo = splitWordTextInfo;
            // Total words over all lines; for example, lines of 3 and 4 words give 7.
            param.WordCount = splitWordTextInfo.lineInfos.Sum(t => t.wordInfos.Count);

            var dict = TextActionUtility.CollectWordsGameObject(splitWordTextInfo);
            param.WordTrans = dict.Values.ToList();
        }

        public static void OnStop(FlipParam param)
        {
            if (param == null)
            {
                return;
            }
            if (param.SplitWordTextInfo != null)
            {
                if (param.SplitWordTextInfo is TextObjectInfo splitWordTextInfo)
                {
                    // The copy is detached first because Destroy only takes effect at the end of
                    // the frame, and until then the copy would still sit under the parent.
                    splitWordTextInfo.transform.SetParent(null);
                    UnityEngine.Object.Destroy(splitWordTextInfo.gameObject);
                }
            }
            (param.TextInfo as TextObjectInfo)?.gameObject?.SetActive(true);
        }

        #region on event happen

        private static bool _isInit = false;

        internal static void Init()
        {
            // The flag keeps repeated Init calls from adding the handlers twice. Release clears it
            // so Init can attach them again.
            if (_isInit)
            {
                return;
            }
            ActionModuleEvent.OnFilpInitEvent.AddListener(OnInit);
            ActionModuleEvent.OnFilpStartEvent.AddListener(OnStart);
            ActionModuleEvent.OnFilpStopEvent.AddListener(OnStop);
            _isInit = true;
        }

        internal static void Release()
        {
            ActionModuleEvent.OnFilpInitEvent.RemoveListener(OnInit);
            ActionModuleEvent.OnFilpStartEvent.RemoveListener(OnStart);
            ActionModuleEvent.OnFilpStopEvent.RemoveListener(OnStop);
            _isInit = false;
        }

        #endregion
    }
}
