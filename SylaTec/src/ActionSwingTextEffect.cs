/*
 * Swings the target's 3D text, either as a whole through a TextBlendWhole or word by word on a
 * split copy. OnStart picks the mode from IsOneByOne. In word mode it hides the original, builds
 * the copy and one TextBlendData per word with a staggered start; otherwise it only creates the
 * whole-text blender. Each update event then bends the started words or the whole text. OnStop
 * destroys the copy, restores bent vertices and clears the state kept on the SwintTextParam.
 */
using PriviZo.ActionComponent;
using PriviZo.ActionComponent.ActionSwingText;
using PriviZo.FlyingText3D;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SylaTec
{
    internal class ActionSwingTextEffect
    {
        /// <summary>
        /// Per-word swing state. delay is the update time at which the word starts, angle is its
        /// current bend, and direction is a countdown whose parity decides whether the angle grows
        /// or shrinks.
        /// </summary>
        private class TextBlendData
        {
            public float delay;
            public int wordIndex;
            public WordInfo wordInfo;
            public LineInfo lineInfo;
            public List<Transform> trans;
            public int direction;
            public TextBendPart blend;
            public float angle;
        }
        public static void OnStart(SwintTextParam param)
        {
            TextObjectInfo textInfo = param?.Target?.GetComponentInChildren<TextObjectInfo>();
            if (textInfo == null)
            {
                return;
            }
            param.TextInfo = textInfo;
            if (param.IsOneByOne)
            {
                textInfo.gameObject.SetActive(false);
                TextInfo info = TextInfo.ParseTextInfo(textInfo);
                info.splitWord = true;
                var go = FlyingText.GetObject(null, null, info);
                go.transform.SetParent(textInfo.transform.parent, false);
                go.transform.localPosition = textInfo.transform.localPosition;
                TextObjectInfo splitWordTextInfo = go.GetComponent<TextObjectInfo>();
                param.SplitWordTextInfo = splitWordTextInfo;
                var wordCount = splitWordTextInfo.lineInfos.Sum(t => t.wordInfos.Count);
                var dict = TextActionUtility.CollectWordsGameObject(splitWordTextInfo);
                param.BlendDatas.Clear();

                float accum = 0;
                // Spreads TempDelay evenly over the words and shortens each swing so the last
                // word, which starts at delay * (wordCount - 1), still ends at TotalTime; Speed is
                // scaled up to match. For example, TempDelay 1, 5 words and TotalTime 3 give delay
                // 0.2, the last word starts at 0.8 with 2.2 left, and Speed grows by 3 / 2.2,
                // about 1.36.
                float delay = param.TempDelay / wordCount;
                float totalTime = param.TotalTime - delay * (wordCount - 1);
                param.Speed = param.Speed * param.TotalTime / totalTime;

                for (int i = 0; i < wordCount; ++i)
                {
                    // Takes the i-th entry, so each word's transforms are matched to its line by
                    // position in the collection.
                    var kv = dict.ElementAt(i);
                    param.BlendDatas.Add(new TextBlendData
                    {
                        delay = accum,
                        wordIndex = i,
                        wordInfo = kv.Key,
                        lineInfo = TextActionUtility.GetWordLine(splitWordTextInfo, i),
                        trans = kv.Value,
                        direction = param.DirectionValue,
                        blend = new TextBendPart(),
                    });
                    accum += delay;
                }
            }
            else
            {
                param.TextBlendWhole = new TextBlendWhole();
            }
        }

        public static void OnUpdateOneByOne(SwintTextParam param)
        {
            if (param == null)
            {
                return;
            }
            
            for (int a = 0; a < param.BlendDatas.Count; a++)
            {
                TextBlendData blendData = param.BlendDatas[a] as TextBlendData;
                // Words whose delay has not yet passed are left untouched, which gives the
                // staggered start.
                if (blendData.delay <= param.UpdateTime)
                {
                    bool setEnd = false;
                    // On reaching MaxAngel, the overshoot is mirrored back below it and the
                    // countdown steps down, so the parity flips and the angle starts to fall.
                    if (blendData.angle >= param.MaxAngel)
                    {
                        blendData.direction--;
                        blendData.angle = param.MaxAngel - (blendData.angle - param.MaxAngel);
                        // A value of -1 stays odd because C#'s remainder keeps the sign (-1 % 2 is
                        // -1), so a countdown that has passed zero keeps the angle falling.
                        if (blendData.direction < 0)
                        {
                            blendData.direction = -1;
                        }
                    }
                    else if (blendData.angle < 0)
                    {
                        // Below zero, the angle is mirrored back to positive and the countdown
                        // steps down again. If it reaches 0 here, the word is pinned at angle 0
                        // and removed after this last blend. For example, a DirectionValue of 2
                        // rises to MaxAngel, falls back past 0 and ends: one swing out and back.
                        blendData.direction--;
                        blendData.angle = -blendData.angle;
                        if (blendData.direction == 0)
                        {
                            blendData.angle = 0;
                            setEnd = true;
                        }
                        else if (blendData.direction < 0)
                        {
                            blendData.direction = -1;
                        }
                    }

                    // The bend uses the angle from the previous step, after the bounce correction
                    // and before this frame's advance.
                    blendData.blend.Blend(param.SplitWordTextInfo as TextObjectInfo, blendData.lineInfo, blendData.wordInfo, blendData.trans, blendData.angle, param.Direction, BlendAnchor.Center);

                    if (blendData.direction % 2 == 0)
                    {
                        blendData.angle += Time.deltaTime * param.Speed;
                    }
                    else
                    {
                        blendData.angle -= Time.deltaTime * param.Speed;
                    }

                    if (setEnd)
                    {
                        param.BlendDatas.RemoveAt(a);
                        // Steps back so the element that shifted into slot a is not skipped.
                        a--;
                        continue;
                    }
                }
            }
        }
        
        public static void OnUpdateWhole(SwintTextParam param)
        {
            (param?.TextBlendWhole as TextBlendWhole)?.Blend(param.TextInfo as TextObjectInfo, param.CurrentAngle, param.Direction, BlendAnchor.Center);
        }
        
        public static void OnStop(SwintTextParam param)
        {
            if (param == null)
            {
                return;
            }
            // The split copy exists only in word mode, so only then is it destroyed and the
            // original shown again.
            if (param.IsOneByOne)
            {
                if (param.SplitWordTextInfo != null)
                {
                    if (param.SplitWordTextInfo is TextObjectInfo splitWordTextInfo)
                    {
                        splitWordTextInfo.transform.SetParent(null);
                        UnityEngine.Object.Destroy(splitWordTextInfo.gameObject);
                    }
                }
                (param.TextInfo as TextObjectInfo)?.gameObject.SetActive(true);
            }
            (param.TextBlendWhole as TextBlendWhole)?.Clear();
            param.TextBlendWhole = null;
            if (param.BlendDatas == null)
            {
                return;
            }
            // Each word still in the list has its bend part put back the vertices it changed.
            foreach (object obj in param.BlendDatas)
            {
                (obj as TextBlendData)?.blend.RestoreVertices();
            }

            param.BlendDatas.Clear();
        }


        #region on event happen

        private static bool _isInit = false;

        internal static void Init()
        {
            if (_isInit)
            {
                return;
            }
            ActionModuleEvent.OnSwingTextStartEvent.AddListener(OnStart);
            ActionModuleEvent.OnSwingTextUpdateOneByOneEvent.AddListener(OnUpdateOneByOne);
            ActionModuleEvent.OnSwingTextUpdateWholeEvent.AddListener(OnUpdateWhole);            
            ActionModuleEvent.OnSwingTextStopEvent.AddListener(OnStop);
            _isInit = true;
        }

        internal static void Release()
        {
            ActionModuleEvent.OnSwingTextStartEvent.RemoveListener(OnStart);
            ActionModuleEvent.OnSwingTextUpdateOneByOneEvent.RemoveListener(OnUpdateOneByOne);
            ActionModuleEvent.OnSwingTextUpdateWholeEvent.RemoveListener(OnUpdateWhole);            
            ActionModuleEvent.OnSwingTextStopEvent.RemoveListener(OnStop);
            _isInit = false;
        }

        #endregion
    }
}
