/*
 * Animates a morph from one 3D text item to another. Paired words and their backgrounds move,
 * rotate, rescale and crossfade from the old text's place and look to the new one's. DoTransition
 * checks the pair with IsValid, builds temporary copies of both texts, hides the real target, and
 * starts DOTween tweens for the background and for each word. The tween list and a completion
 * counter live in fields shared by every builder method. Each tween reports to OnOneTweenComplete,
 * and when all have reported, or Stop is called, OnTransitonComplete destroys the copies and shows
 * the real target again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BasicOperation;
using EffectBackGround;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.TextBackground;
using DG.Tweening.Plugins.Options;

namespace SylaTec
{
    /// <summary>
    /// Holds state for one transition at a time: the fields are overwritten by each DoTransition
    /// call and cleared by OnTransitonComplete.
    /// </summary>
    internal class TransitionText : ITransitionItem
    {
        /// <summary>
        /// Start delay given to the tweens of the word being built; TransitionTextChar raises it by
        /// one step after each word so the words start one after another.
        /// </summary>
        private float _delayTime;
        /// <summary>
        /// The real target text, hidden while the transition runs and made active again when it
        /// ends.
        /// </summary>
        private ItemText _tempTransitoinTo;
        private ItemText _tempFromItemText;
        private ItemText _tempToItemText;
        /// <summary>
        /// Every tween started by the current transition, or null when none is running. Its Count
        /// is the number of completions OnOneTweenComplete waits for.
        /// </summary>
        private List<Tween> _allTweens;
        /// <summary>
        /// Completions counted so far against _allTweens.Count; reset to zero at the start of each
        /// transition.
        /// </summary>
        private int _completeTweensCount;
        /// <summary>
        /// A pair qualifies only when both are ItemText with the same paragraph count and the same
        /// number of word infos, because TransitionTextChar pairs words by index.
        /// </summary>
        public static bool IsValid(PriviZo.DataProvider.BaseData.BaseInstance fromItem, PriviZo.DataProvider.BaseData.BaseInstance toItem)
        {
            if (fromItem == null || toItem == null)
            {
                return false;
            }
            ItemText iFromText = fromItem as ItemText;
            ItemText iToText = toItem as ItemText;
            if (iFromText == null || iToText == null)
            {
                return false;
            }
            // Compared first because it costs only two Count reads, before the per-word info is
            // gathered.
            if (iFromText.ParagraphInfo.Count != iToText.ParagraphInfo.Count)
            {
                return false;
            }
            // Word infos are read from the TextObjectInfo component on each text's root.
            var FromWordInfos = Text3DWordUtility.GetWordInfoWithoutCanGenerate(iFromText.Root.GetComponent<TextObjectInfo>());
            var ToWordInfos = Text3DWordUtility.GetWordInfoWithoutCanGenerate(iToText.Root.GetComponent<TextObjectInfo>());
            if (FromWordInfos.Count != ToWordInfos.Count)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false and does nothing for an invalid pair; otherwise starts the tweens and
        /// returns true, even when nothing needs animating (that case cleans up at once).
        /// fromItemPositionOffset moves only the outgoing copy.
        /// </summary>
        public bool DoTransition(PriviZo.DataProvider.BaseData.BaseInstance fromItem, PriviZo.DataProvider.BaseData.BaseInstance toItem, float time, Vector3 fromItemPositionOffset)
        {
            if (!IsValid(fromItem, toItem))
            {
                return false;
            }
            ItemText iFromText = fromItem as ItemText;
            ItemText iToText = toItem as ItemText;
            // The two copies are parented two levels above the target's root, so they sit beside
            // the real texts rather than inside them.
            Transform itemRoot = iToText.Root.transform.parent.parent;
            _tempFromItemText = CreateTransitionText(iFromText, itemRoot.gameObject, fromItemPositionOffset);
            _tempToItemText = CreateTransitionText(iToText, itemRoot.gameObject, Vector3.zero);
            // Both copies are put on layer 3 across their whole hierarchy.
            _tempFromItemText.Root.SetLayerForEntireHierarchy(3);
            _tempToItemText.Root.SetLayerForEntireHierarchy(3);
            _tempTransitoinTo = iToText;
            // The real target stays hidden until OnTransitonComplete, so only the animated copies
            // are seen.
            SetGameObjectActive(_tempTransitoinTo, false);
            Dictionary<WordInfo, List<Transform>> fromWordsRelevantTran = Text3DWordUtility.CollectWordsGameObject(_tempFromItemText.Root.GetComponent<TextObjectInfo>());
            int wordsCount = fromWordsRelevantTran.Count;
            // Each word's tweens last 80% of the time, and the other 20% is shared out as start
            // delays. Example: time 1.0 with 5 words gives totalTime 0.8 and delayTimeAdd 0.04;
            // the last word starts at 0.16 and ends at 0.96.
            float totalTime = time * 0.8f;
            float delayTimeAdd = (time - totalTime) / wordsCount;
            // With one word there is nothing to stagger, so it gets the whole time and no delay.
            if (wordsCount == 1) {
                totalTime = time;
                delayTimeAdd = 0;
            }

            _delayTime = 0;
            _completeTweensCount = 0;
            // The background tweens are built first; their delay stays zero while _delayTime is 0.
            _allTweens = TransitionTextBackground(totalTime);
            Dictionary<WordInfo, List<Transform>> toWordsRelevantTran = Text3DWordUtility.CollectWordsGameObject(_tempToItemText.Root.GetComponent<TextObjectInfo>());
            // The lossy scale of the target copy's root is passed along so CharToCenter can turn
            // world-size offsets into local units.
            _allTweens.AddRange(TransitionTextChar(fromWordsRelevantTran, toWordsRelevantTran, totalTime, delayTimeAdd, _tempToItemText.Root.transform.lossyScale));


            // Builds the child path TextRoot/TextNumberRoot; when that child exists in either copy
            // it is hidden for the transition.
            string number = string.Format("{0}/{1}", "TextRoot", "TextNumberRoot");
            Transform fromNumberTran = _tempFromItemText.Root.transform.Find(number);
            Transform toNumberTran = _tempToItemText.Root.transform.Find(number);
            if (fromNumberTran != null)
            {
                fromNumberTran.gameObject.SetActive(false);
            }
            if (toNumberTran != null)
            {
                toNumberTran.gameObject.SetActive(false);
            }
            // With no tweens, no OnComplete callback would ever run, so cleanup is done here
            // directly.
            if (_allTweens.Count == 0)
            {
                _allTweens = null;
                OnTransitonComplete();
            }
            return true;
        }

        /// <summary>
        /// Ends a running transition early and shows the real target text in its final state. It is
        /// also harmless when nothing is running, because the cleanup checks its fields for null.
        /// </summary>
        public void Stop()
        {
            if (_allTweens != null)
            {
                for (int i = 0; i < _allTweens.Count; i++)
                {
                    // Killing a tween without completing it does not run its OnComplete callback.
                    // Cleanup is therefore called explicitly below, and the list is nulled so any
                    // late callback is ignored.
                    TweenExtensions.Kill(_allTweens[i]);
                }
                _allTweens = null;
            }
            OnTransitonComplete();
        }

        /// <summary>
        /// Chooses which background tweens are needed by comparing the two copies' background
        /// types. A type of 0 means no background. If both have the same type, the outgoing
        /// background just moves and resizes. If both have different types, the two backgrounds
        /// crossfade while both move and resize. If only one side has a background, it is faded.
        /// With no background on either side, no tween is built.
        /// </summary>
        private List<Tween> TransitionTextBackground(float transitionTime)
        {
            // The effect background type is compared with 0: a non-zero value counts as having a
            // background.
            bool fromTextHasBg = _tempFromItemText.effectBackTypeEnum != 0;
            bool toTextHasBg = _tempToItemText.effectBackTypeEnum != 0;

            bool needBGAlpha = false, needBgTransform = false, needBGSize = false;
            
            // Size is animated only when width or height differ. Movement is always set when a
            // background exists, though DOMove/DORotate still run even when positions match.
            if (fromTextHasBg == true && toTextHasBg == true)
            {
                if (_tempFromItemText.effectBackTypeEnum == _tempToItemText.effectBackTypeEnum)
                {
                    needBGAlpha = false;
                    needBgTransform = true;
                }
                else
                {
                    needBGAlpha = true;
                    needBgTransform = true;
                }
                needBGSize = _tempFromItemText.Width != _tempToItemText.Width || _tempFromItemText.Height != _tempToItemText.Height;
            }
            else if (fromTextHasBg == true || toTextHasBg == true)
            {
                // Only one side has a background: the missing side gets no node from GetBGNode, so
                // its alpha, move and size helpers add nothing and only the existing background is
                // tweened.
                needBGAlpha = true;
                needBgTransform = true;
                needBGSize = _tempFromItemText.Width != _tempToItemText.Width || _tempFromItemText.Height != _tempToItemText.Height;
            }
           
            List<Tween> tweens = new List<Tween>();
            
            // Crossfade: the outgoing background goes from alpha 1 to 0 and the incoming one from
            // 0 to 1 over the same time.
            if (needBGAlpha == true)
            {
                tweens.AddRange(DoBgAlphaAnimation(_tempFromItemText, transitionTime, 1.0f, 0.0f));
                tweens.AddRange(DoBgAlphaAnimation(_tempToItemText, transitionTime, 0.0f, 1.0f));
            }
            // Both backgrounds start from the outgoing copy's root position and rotation and head
            // for the target copy's, so they travel together.
            if (needBgTransform == true)
            {
                Vector3 fromPosition = _tempFromItemText.Root.transform.position;
                Vector3 toPosition = _tempToItemText.Root.transform.position;
                Quaternion fromRotate = _tempFromItemText.Root.transform.rotation;
                Vector3 toRotate = _tempToItemText.Root.transform.rotation.eulerAngles;
                tweens.AddRange(DoBgTransformAnimation(_tempFromItemText, transitionTime, fromPosition, toPosition, fromRotate, toRotate));
                // The incoming background is moved only when it is being faded in; without a
                // crossfade it stays hidden (see below).
                if (needBGAlpha == true)
                {
                    tweens.AddRange(DoBgTransformAnimation(_tempToItemText, transitionTime, fromPosition, toPosition, fromRotate, toRotate));
                }
            }
            if (needBGSize == true)
            {
                tweens.AddRange(DoBGSizeAnimation(_tempFromItemText, transitionTime, _tempFromItemText, _tempToItemText));
                if (needBGAlpha == true)
                {
                    tweens.AddRange(DoBGSizeAnimation(_tempToItemText, transitionTime, _tempFromItemText, _tempToItemText));
                }
            }
            // Same background type on both sides: the outgoing background alone morphs into place,
            // so the incoming one is hidden to avoid showing two.
            if (needBGAlpha == false && toTextHasBg == true)
            {
                GetBGNode(_tempToItemText)?.gameObject.SetActive(false);
            }

            return tweens;
        }

        /// <summary>
        /// Pairs the i-th word of each copy. Each word's transform list holds the glyph at index 0,
        /// followed, when flagged, by underline or hyperlink, strike and shadow, in that order.
        /// Changed glyphs crossfade; unchanged glyphs morph from the outgoing copy alone. Both
        /// glyphs fly together from the old place to the new one, and decorations fade or follow.
        /// </summary>
        private List<Tween> TransitionTextChar(Dictionary<WordInfo, List<Transform>> fromWordsRelevantTran, Dictionary<WordInfo, List<Transform>> toWordsRelevantTran, float transitionTime, float delayTimeAdd, Vector3 lossyScale)
        {
            List<Tween> tweens = new List<Tween>();
            // Indexed by the outgoing dictionary's count while ElementAt is also called on the
            // incoming one, so both must hold at least as many words.
            for (int i = 0; i < fromWordsRelevantTran.Count; i++)
            {
                var fromItem = fromWordsRelevantTran.ElementAt(i);
                var toItem = toWordsRelevantTran.ElementAt(i);

                bool isSameWordMeshColorAnimation = false;
                byte toAlpha = 255;
                bool isHideAnimation = true;
                bool isFromMeshText = fromItem.Key.wordArtType != WordArtType.None && !(fromItem.Key.wordArtType == WordArtType.ElementText);
                bool isToMeshText = toItem.Key.wordArtType != WordArtType.None && !(toItem.Key.wordArtType == WordArtType.ElementText);
                bool fontStyleDifference = false;
                bool meshTqypeDifference = false;
                var fromWordTran = fromItem.Value;
                var toWordTran = toItem.Value;
                // Starts with every incoming transform. Whatever is still in the list at the end
                // of the word is hidden, and parts that must stay visible are removed from it.
                var hideToTrans = new List<Transform>(toWordTran);


                // A change of font, bold, italic or the character itself forces a crossfade.
                // Otherwise a switch between mesh and plain text, or between mesh kinds or glyph
                // kinds, does the same.
                if (fromItem.Key.fontFamilyName != toItem.Key.fontFamilyName
                    || fromItem.Key.isBold != toItem.Key.isBold
                    || fromItem.Key.isItalic != toItem.Key.isItalic
                    || fromItem.Key.character != toItem.Key.character)
                {
                    fontStyleDifference = true;
                }
                else if (isFromMeshText != isToMeshText)
                {
                    meshTqypeDifference = true;
                }
                else if (isFromMeshText == true)
                {
                    meshTqypeDifference = !(fromItem.Key.wordArtType == toItem.Key.wordArtType && fromItem.Key.wordArtGlyphType == toItem.Key.wordArtGlyphType);
                }
                // Crossfade: the outgoing glyph will fade to alpha 0 (toAlpha), and the incoming
                // glyph at index 0 stays visible and fades in. A mesh glyph fades through material
                // alpha; a plain one goes from the outgoing fill colour at alpha 0 to its own fill
                // colour.
                if (fontStyleDifference == true || meshTqypeDifference == true)
                {
                    toAlpha = 0;
                    isSameWordMeshColorAnimation = true;
                    isHideAnimation = false;
                    // Index 0 is the incoming glyph, which must stay visible for its fade-in.
                    hideToTrans.RemoveAt(0);
                    if (isToMeshText == true)
                    {
                        tweens.AddRange(DoMeshAlphaAnimation(toWordTran[0], transitionTime, _delayTime, 0.0f, 1.0f));
                    }
                    else
                    {
                        Color32 fromColor = fromItem.Key.textFilling.color;
                        fromColor.a = 0;
                        tweens.AddRange(WordMeshColorAnimation(toWordTran[0], transitionTime, _delayTime, fromColor, toItem.Key.textFilling.color));
                    }
                }
                // For plain glyphs on both sides with no filling, a fill colour change alone makes
                // the outgoing glyph tint to the new colour. Here toAlpha is still 255 unless a
                // crossfade was chosen above.
                if ((fromItem.Key.wordArtType == WordArtType.None || fromItem.Key.wordArtType == WordArtType.ElementText) 
                    && (toItem.Key.wordArtType == WordArtType.None || toItem.Key.wordArtType == WordArtType.ElementText))
                {
                    if (fromItem.Key.textFilling.fillingType == FillingType.None && toItem.Key.textFilling.fillingType == FillingType.None
                        && !fromItem.Key.textFilling.color.Equals(toItem.Key.textFilling.color))
                    {
                        isSameWordMeshColorAnimation = true;
                    }
                }
                // The outgoing glyph either fades to toAlpha (mesh) or tints from its colour to
                // the incoming colour with toAlpha as alpha.
                if (isSameWordMeshColorAnimation == true)
                {
                    if (isFromMeshText == true)
                    {
                        tweens.AddRange(DoMeshAlphaAnimation(fromItem.Value[0], transitionTime, _delayTime, 1.0f, toAlpha));
                    }
                    else
                    {
                        Color32 toColor = toItem.Key.textFilling.color;
                        toColor.a = toAlpha;
                        tweens.AddRange(WordMeshColorAnimation(fromItem.Value[0], transitionTime, _delayTime, fromItem.Key.textFilling.color, toColor));
                    }
                }
                // The j < 1 bound limits this to the glyph at index 0: one pivot per word on each
                // side.
                for (int j = 0; j < fromWordTran.Count && j < 1; j++)
                {
                    GameObject tranFrom = new GameObject();
                    tranFrom.name = "TransitionTextCharFrom";
                    Transform tranFromParent = tranFrom.transform;
                    // The pivot is placed at the glyph's visual centre, so later rotation and
                    // scale turn around the middle of the glyph and not its own origin.
                    tranFromParent.SetParent(fromWordTran[j].parent, false);
                    Vector3 originalCenter = CharToCenter(fromWordTran[j], lossyScale);
                    tranFromParent.localPosition = originalCenter;
                    // SetParent keeps world position by default, so the glyph does not jump when
                    // it goes under the pivot.
                    fromWordTran[j].SetParent(tranFromParent);

                    GameObject tranTo = new GameObject();
                    tranTo.name = "TransitionTextCharTo";
                    Transform tranToParent = tranTo.transform;
                    tranToParent.SetParent(toWordTran[j].parent, false);
                    Vector3 newCenter = CharToCenter(toWordTran[j], lossyScale);
                    tranToParent.localPosition = newCenter;
                    toWordTran[j].SetParent(tranToParent);
                    // Every incoming decoration goes under the incoming pivot too, so it moves,
                    // turns and scales with the glyph.
                    for (int x = 1; x < toWordTran.Count; x++)
                    {
                        toWordTran[x].SetParent(tranToParent);
                    }

                    // fromPos and toRotate are the incoming pivot's world position and rotation,
                    // which both pivots travel to.
                    Vector3 fromPos = tranToParent.position, toRotate = tranToParent.rotation.eulerAngles;
                    // The incoming pivot is snapped to the outgoing rotation and rotated back, so
                    // both glyphs turn along the same path; with equal rotations no tween is made.
                    if (tranFromParent.rotation.eulerAngles != toRotate)
                    {
                        tweens.Add(tranFromParent.DORotate(toRotate, transitionTime).SetDelay(_delayTime).OnComplete(OnOneTweenComplete));
                        tranToParent.rotation = tranFromParent.rotation;
                        tweens.Add(tranToParent.DORotate(toRotate, transitionTime).SetDelay(_delayTime).OnComplete(OnOneTweenComplete));
                    }
                    // Position works the same way: both pivots start at the outgoing place and
                    // move to the incoming one.
                    if (tranFromParent.position != fromPos)
                    {
                        tweens.Add(tranFromParent.DOMove(fromPos, transitionTime).SetDelay(_delayTime).OnComplete(OnOneTweenComplete));
                        tranToParent.position = tranFromParent.position;
                        tweens.Add(tranToParent.DOMove(fromPos, transitionTime).SetDelay(_delayTime).OnComplete(OnOneTweenComplete));
                    }
                }

                // Decorations are handled when the lists differ in length or the outgoing word has
                // more than its glyph. Indices go up only for decorations that exist, which keeps
                // the order underline, strike, shadow. Example: a word with strike and shadow but
                // no underline has strike at index 1 and shadow at 2.
                if (fromWordTran.Count != toWordTran.Count || fromWordTran.Count >= 2)
                {
                    // Each side keeps its own index because the two words may carry different
                    // decorations.
                    int fromIndex = 1, toIndex = 1;
                    Transform fromUnderlineTran = null, toUnderlineTran = null;
                    if (fromItem.Key.isUnderline == true || fromItem.Key.hasHyperlink == true)
                    {
                        fromUnderlineTran = fromWordTran[fromIndex++];
                    }
                    if (toItem.Key.isUnderline == true || toItem.Key.hasHyperlink == true)
                    {
                        toUnderlineTran = toWordTran[toIndex++];
                    }
                    tweens.AddRange(DoRichEffectAnimation(transitionTime, fromWordTran, toWordTran, hideToTrans, fromUnderlineTran, toUnderlineTran));

                    Transform fromStrike = null, toStrike = null;
                    if (fromItem.Key.isStrike == true)
                    {
                        fromStrike = fromWordTran[fromIndex++];
                    }
                    if (toItem.Key.isStrike == true)
                    {
                        toStrike = toWordTran[toIndex++];
                    }
                    tweens.AddRange(DoRichEffectAnimation(transitionTime, fromWordTran, toWordTran, hideToTrans, fromStrike, toStrike));

                    Transform fromShadow = null, toShadow = null;
                    if (fromItem.Key.isShadow == true)
                    {
                        fromShadow = fromWordTran[fromIndex++];
                    }
                    if (toItem.Key.isShadow == true)
                    {
                        toShadow = toWordTran[toIndex++];
                    }
                    tweens.AddRange( DoRichEffectAnimation(transitionTime, fromWordTran, toWordTran, hideToTrans, fromShadow, toShadow));
                 }
                 
                // Sizes must differ and both be positive; the positive check keeps either ratio
                // from dividing by zero.
                if (fromItem.Key.size != toItem.Key.size && fromItem.Key.size > 0 && toItem.Key.size > 0)
                {
                    // For a crossfade, the incoming pivot starts scaled to the outgoing size and
                    // grows back to 1. Example: size 20 to 40 gives a start scale of 0.5.
                    if (isHideAnimation == false)
                    {
                        var fromParent = toWordTran[0].parent;
                        fromParent.localScale *= fromItem.Key.size / toItem.Key.size;
                        tweens.Add(fromParent.DOScale(Vector3.one, transitionTime).SetDelay(_delayTime).OnComplete(OnOneTweenComplete));
                    }

                    // The outgoing pivot scales by the new-to-old ratio; in the example above it
                    // goes from 1 to 2, matching the incoming glyph.
                    var toParent = fromWordTran[0].parent;
                    tweens.Add(toParent.DOScale(toParent.localScale * toItem.Key.size / fromItem.Key.size, transitionTime).SetDelay(_delayTime).OnComplete(OnOneTweenComplete));
                }
                // Hides whatever incoming parts were not kept for a fade, so an unchanged word is
                // shown only by the moving outgoing copy.
                HideObjs(hideToTrans);
                // The next word starts one step later.
                _delayTime += delayTimeAdd;
            }
            return tweens;
        }
        /// <summary>
        /// Every tween built in this class ends with this callback. Once the count reaches the list
        /// size, cleanup runs. A null list means the transition has already ended, and late or
        /// extra calls are ignored.
        /// </summary>
        private void OnOneTweenComplete()
        {
            if (_allTweens != null)
            {
                _completeTweensCount++;
                // Using >= rather than == means the cleanup still runs if more callbacks arrive
                // than expected.
                if (_completeTweensCount >= _allTweens.Count)
                {
                    _allTweens = null;
                    OnTransitonComplete();
                }
            }
        }
        /// <summary>
        /// Destroys both temporary copies and shows the real target. Each step checks for null, so
        /// repeated calls are harmless.
        /// </summary>
        private void OnTransitonComplete()
        {
            if (_tempFromItemText != null)
            {
                _tempFromItemText.Destroy();
                _tempFromItemText = null;
            }
            // The real target is shown before the incoming copy is destroyed.
            SetGameObjectActive(_tempTransitoinTo, true);
            if (_tempToItemText != null)
            {
                _tempToItemText.Destroy();
                _tempToItemText = null;
            }
        }

        /// <summary>
        /// Places the background node at the given start position and rotation, then tweens it to
        /// the end pose. The end position keeps the background's local offset from its text root.
        /// Returns nothing if the text has no background node.
        /// </summary>
        private List<Tween> DoBgTransformAnimation(ItemText bgItemtext, float transitionTime, Vector3 fromPosition, Vector3 toPosition, Quaternion fromRotate, Vector3 toRotate)
        {
            List<Tween> result = new List<Tween>();
            Transform itemRoot = bgItemtext.Root.transform;
            Transform bgRoot = GetBGNode(bgItemtext);
            if (bgRoot != null)
            {
                // Converts the background's local offset into a world-space displacement from the
                // root, then adds it to the target root position.
                toPosition += itemRoot.TransformPoint(bgRoot.transform.localPosition) - itemRoot.position;
                bgRoot.position = fromPosition;
                result.Add(bgRoot.DOMove(toPosition, transitionTime).OnComplete(OnOneTweenComplete));
                bgRoot.transform.rotation = fromRotate;
                result.Add(bgRoot.DORotate(toRotate, transitionTime).OnComplete(OnOneTweenComplete));
            }
            return result;
        }
        /// <summary>
        /// Fades a background between two alphas. 3D backgrounds (no MaskableGraphic) fade through
        /// their material colours; UI backgrounds fade through a CanvasGroup.
        /// </summary>
        private List<Tween> DoBgAlphaAnimation(ItemText bgItemtext, float transitionTime, float fromAlpha, float toAlpha)
        {
            List<Tween> result = new List<Tween>();
            Transform bgRoot = GetBGNode(bgItemtext);
            if (bgRoot != null)
            {
                // Delay 0 is passed because background tweens start together and are not staggered
                // like words.
                if (bgRoot.GetComponent<MaskableGraphic>() == null)
                {
                    result.AddRange(DoMeshAlphaAnimation(bgRoot, transitionTime, 0.0f, fromAlpha, toAlpha));
                }
                else
                {
                    result.Add(BG2DAlphaAnimation(bgRoot, transitionTime, fromAlpha, toAlpha));
                }
            }
            return result;
        }
        /// <summary>
        /// Resizes one background from the outgoing text's size to the incoming one's. There are
        /// three kinds: a UI RectTransform, a 3D slicer, or a particle system. If none of these is
        /// found, no tween is made.
        /// </summary>
        private List<Tween> DoBGSizeAnimation(ItemText bgItemtext, float transitionTime, ItemText fromItemText, ItemText toItemText)
        {
            List<Tween> result = new List<Tween>();
            Transform bgRoot = GetBGNode(bgItemtext);
            if (bgRoot != null)
            {
                // A RectTransform marks a UI background; other transforms are handled as 3D.
                RectTransform bg2DControl = bgRoot as RectTransform;
                if (bg2DControl == null)
                {
                    ThreeDSlicerControl bg3DControl = bgRoot.GetComponentInChildren<ThreeDSlicerControl>();
                    if (bg3DControl == null)
                    {
                        ParticleSystem particle3DControl = bgRoot.GetComponentInChildren<ParticleSystem>();
                        if (particle3DControl != null)
                        {
                            // Emission rate grows with text area and particleValue. Example: width
                            // 100, height 40, particleValue 1 gives 85 × 30 × 0.02 = 51 particles
                            // per second.
                            float from = fromItemText.Width * 0.85f * fromItemText.Height * 0.75f * (0.01f + fromItemText.particleValue * 0.01f);
                            float to = toItemText.Width * 0.85f * toItemText.Height * 0.75f * (0.01f + toItemText.particleValue * 0.01f);
                            var emission = particle3DControl.emission;
                            emission.rateOverTime = new ParticleSystem.MinMaxCurve(from);
                            result.Add(DOTween.To(() => from, x => { emission.rateOverTime = new ParticleSystem.MinMaxCurve(x); },
                                to, transitionTime).OnComplete(OnOneTweenComplete));

                            // Particle module structs write straight into the particle system, so
                            // changing this local copy (in the lambda too) changes the emitter.
                            var shape = particle3DControl.shape;
                            shape.shapeType = ParticleSystemShapeType.Box;

                            Vector3 fromVector3 = new Vector3(fromItemText.Width, fromItemText.Height, 1);
                            Vector3 toVector3 = new Vector3(toItemText.Width, toItemText.Height, 1);
                            shape.scale = fromVector3;
                            result.Add(DOTween.To(() => shape.scale, x => { shape.scale = x; },
                                toVector3, transitionTime).OnComplete(OnOneTweenComplete));
                        }
                    }
                    else
                    {
                        // Padding and scale come from the animated background's own config at both
                        // ends; the minimum width and height come from each text's config.
                        EffectCommon.Instance.AllConfForEnums.TryGetValue(bgItemtext.effectBackTypeEnum, out var toData);
                        EffectCommon.Instance.AllConfForEnums.TryGetValue(fromItemText.effectBackTypeEnum, out var fromData);
                        EffectCommon.Instance.AllConfForEnums.TryGetValue(toItemText.effectBackTypeEnum, out var toData2);
                        float width = Mathf.Max(fromItemText.Width, fromData?.min_width ?? 0);
                        float height = Mathf.Max(fromItemText.Height, fromData?.min_height ?? 0);
                        // Slicer scale is the size clamped to the config minimum, minus padding,
                        // divided by the config scale. Example: width 200, min_width 100, left
                        // plus right padding 20, scale 2 gives (200 − 20) / 2 = 90.
                        Vector3 from = new Vector3((width - (toData.padding_left + toData.padding_right)) / toData.scale, (height - (toData.padding_top + toData.padding_bottom)) / toData.scale, 1);
                        bg3DControl.SetScale(from);
                        width = Mathf.Max(toItemText.Width, toData2?.min_width ?? 0);
                        height = Mathf.Max(toItemText.Height, toData2?.min_height ?? 0);
                        Vector3 to = new Vector3((width - (toData.padding_left + toData.padding_right)) / toData.scale, (height - (toData.padding_top + toData.padding_bottom)) / toData.scale, 1);
                        var tran = bg3DControl.transform;
                        result.Add(DOTween.To(() => tran.localScale, x => { bg3DControl.SetScale(x); },
                            to, transitionTime).OnComplete(OnOneTweenComplete));
                    }
                }
                else
                {
                    // The UI background is first set to the outgoing size, then tweened to the
                    // incoming size.
                    bg2DControl.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fromItemText.Width);
                    bg2DControl.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fromItemText.Height);
                    result.Add(bg2DControl.DOSizeDelta(new Vector2(toItemText.Width, toItemText.Height), transitionTime, false)
                        .OnComplete(OnOneTweenComplete));
                }
            }
            return result;
        }

        /// <summary>
        /// Handles one kind of decoration (underline, strike or shadow) for a word pair. If both
        /// words have it, the outgoing one follows the outgoing pivot and the incoming one stays
        /// visible. If only the incoming word has it, it fades in. If only the outgoing word has
        /// it, it fades out. A null on both sides does nothing.
        /// </summary>
        private List<Tween> DoRichEffectAnimation(float transitionTime, List<Transform> fromWordTrans, List<Transform> toWordTrans, List<Transform> hideToTrans, Transform fromUnderlineTran, Transform toUnderlineTran)
        {
            List<Tween> tweens = new List<Tween>();
            if (fromUnderlineTran != null || toUnderlineTran != null)
            {
                if (fromUnderlineTran != null)
                {
                    // Keeping world position puts the decoration under the outgoing pivot without
                    // a jump, so it moves and turns with the glyph.
                    fromUnderlineTran.SetParent(fromWordTrans[0].parent, true);
                }
                // When both sides have the decoration, the incoming one is kept visible by taking
                // it out of the hide list.
                if (fromUnderlineTran != null && toUnderlineTran != null)
                {
                    if (hideToTrans.Contains(toUnderlineTran))
                    {
                        hideToTrans.Remove(toUnderlineTran);
                    }
                }
                else if (fromUnderlineTran == null)
                {
                    // A new decoration stays under the incoming pivot and fades in at the word's
                    // delay.
                    toUnderlineTran.SetParent(toWordTrans[0].parent, true);
                    tweens.AddRange(DoMeshAlphaAnimation(toUnderlineTran, transitionTime, _delayTime, 0.0f, 1.0f));
                    if (hideToTrans.Contains(toUnderlineTran))
                    {
                        hideToTrans.Remove(toUnderlineTran);
                    }
                }
                else
                {
                    // The decoration exists only on the outgoing side, so it fades out.
                    tweens.AddRange(DoMeshAlphaAnimation(fromUnderlineTran, transitionTime, _delayTime, 1.0f, 0.0f));
                }
            }
            return tweens;
        }

        /// <summary>
        /// Tweens the alpha of the _Color property on every material of every MeshRenderer below
        /// tran, first setting it to fromAlpha. Materials without _Color are skipped, so the list
        /// can be empty.
        /// </summary>
        private List<Tween> DoMeshAlphaAnimation(Transform tran, float transitionTime, float delayTime, float fromAlpha, float toAlpha)
        {
            List<Material> mats = new List<Material>();
            MeshRenderer[] meshRenderers = tran.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                // Renderer.materials hands out per-renderer instances, so these fades do not
                // change shared materials.
                mats.AddRange(meshRenderers[i].materials);
            }
            List<Tween> tweens = new List<Tween>(mats.Count);
            for (int i = 0, len = mats.Count; i < len; i++)
            {
                var mat = mats[i];
                if (mat != null && mat.HasProperty("_Color"))
                {
                    Color trVal = mat.GetColor("_Color");
                    trVal.a = fromAlpha;
                    Color toVal = trVal;
                    toVal.a = toAlpha;
                    mat.SetColor("_Color", trVal);
                    // The delay is attached only when positive; background fades pass 0.
                    if (delayTime <= 0)
                    {
                        tweens.Add(mat.DOColor(toVal, transitionTime).OnComplete(OnOneTweenComplete));
                    }
                    else
                    {
                        tweens.Add(mat.DOColor(toVal, transitionTime).SetDelay(delayTime).OnComplete(OnOneTweenComplete));
                    }
                }
            }
            return tweens;
        }
        /// <summary>
        /// Tints a plain glyph from fromColor to toColor through the _Color property of all its
        /// materials.
        /// </summary>
        private List<Tween> WordMeshColorAnimation(Transform tran, float transitionTime, float delayTime, Color32 fromColor, Color32 toColor)
        {
            List<Material> mats = new List<Material>();
            MeshRenderer[] meshRenderers = tran.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                mats.AddRange(meshRenderers[i].materials);
            }
            var meshs = tran.GetComponentsInChildren<MeshFilter>();
            foreach (var mesh in meshs)
            {
                // MeshFilter.mesh gives an instance; its vertex colours are set to opaque white,
                // leaving the material _Color as the only colour being animated.
                var instance = mesh.mesh;
                instance.colors32 = Enumerable.Repeat(new Color32(255, 255, 255, 255), instance.vertexCount).ToArray();
            }
            List<Tween> tweens = new List<Tween>(mats.Count);
            for (int i = 0, len = mats.Count; i < len; i++)
            {
                var mat = mats[i];
                if (mat != null && mat.HasProperty("_Color"))
                {
                    mat.SetColor("_Color", fromColor);
                    tweens.Add(mat.DOColor(toColor, transitionTime).SetDelay(delayTime).OnComplete(OnOneTweenComplete));
                }
            }
            return tweens;
        }
        /// <summary>
        /// Uses the existing CanvasGroup or adds one, sets its alpha, and fades the whole UI
        /// subtree.
        /// </summary>
        private Tween BG2DAlphaAnimation(Transform tran, float transitionTime, float fromAlpha, float toAlpha)
        {
            CanvasGroup cg = tran.GetOrAddComponent<CanvasGroup>();
            cg.alpha = fromAlpha;
            return cg.DOFade(toAlpha, transitionTime).OnComplete(OnOneTweenComplete);
        }
        /// <summary>
        /// Turns the centre offset from CalcCenter, which carries world scale, into units of the
        /// given lossy scale by dividing each axis.
        /// </summary>
        private Vector3 CharToCenter(Transform tran, Vector3 fromLossyScale)
        {
            var toCenter = CalcCenter(tran);
            toCenter.x /= fromLossyScale.x;
            toCenter.y /= fromLossyScale.y;
            toCenter.z /= fromLossyScale.z;
            return toCenter;
        }
        /// <summary>
        /// Measures the visual centre of tran's renderers relative to tran's own origin. It does
        /// this by moving tran to the world origin with no rotation, reading the renderer bounds,
        /// then restoring the pose.
        /// </summary>
        private Vector3 CalcCenter(Transform tran)
        {
            Transform rootTransform = tran;
            Vector3 originalPosition = rootTransform.position;
            Quaternion originalRotation = rootTransform.rotation;

            // With tran at the origin and unrotated, world-space renderer bounds read as offsets
            // from tran itself; scale still applies, which CharToCenter divides out.
            rootTransform.position = Vector3.zero;
            rootTransform.rotation = Quaternion.Euler(Vector3.zero);
            Vector3 center = Vector3.zero;
            var renders = rootTransform.GetComponentsInChildren<Renderer>();
            foreach (var render in renders)
            {
                center += render.bounds.center;
            }
            // The summed bounds centres are divided by the count of all transforms in the
            // hierarchy, not by the renderer count, to give the seed point of the box.
            center /= rootTransform.GetComponentsInChildren<Transform>().Length;

            // The result is the centre of the box that holds the seed point and every renderer's
            // bounds; with no renderers it is Vector3.zero.
            Bounds bounds = new Bounds(center, Vector3.zero);

            foreach (var render in renders)
            {
                bounds.Encapsulate(render.bounds);
            }
            // The original pose is restored before returning, so the measurement leaves no visible
            // change.
            rootTransform.position = originalPosition;
            rootTransform.rotation = originalRotation;
            return bounds.center;
        }
        /// <summary>
        /// Deactivates each listed transform; a null or empty list does nothing.
        /// </summary>
        private void HideObjs(List<Transform> trans)
        {
            if (trans != null && trans.Count > 0)
            {
                for (int i = 0; i < trans.Count; i++)
                {
                    trans[i].gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Builds a separate ItemText from the source's synced data, created under parent with the
        /// source's local pose, then shifted by positionOffset in world space.
        /// </summary>
        private ItemText CreateTransitionText(ItemText text, GameObject parent, Vector3 positionOffset)
        {
            text.SyncData();
            TextInfo textInfo = TextInfo.ParseTextInfo(text);
            // The copy is built with splitWord set, and CollectWordsGameObject then works on that
            // copy.
            textInfo.splitWord = true;
            ItemDataText data = new ItemDataText();
            data.CopyFrom(textInfo);

            ItemText itemText = new ItemText(data);
            itemText.Create(parent);

            // The copy takes the source's local values, though its parent may differ from the
            // source's own parent.
            itemText.Root.transform.localPosition = text.Root.transform.localPosition;
            itemText.Root.transform.localRotation = text.Root.transform.localRotation;
            itemText.Root.transform.localScale = text.Root.transform.localScale;
            // The offset is added in world space after the local pose is copied.
            itemText.Root.transform.position += positionOffset;

            return itemText;
        }
        /// <summary>
        /// Null-tolerant, so cleanup can call it even if no target was stored.
        /// </summary>
        private void SetGameObjectActive(ItemText itemText, bool active)
        {
            if (itemText != null)
            {
                itemText.Root.SetActive(active);
            }
        }

        /// <summary>
        /// Background child name: the prefix plus the config name; a null config gives just the
        /// prefix.
        /// </summary>
        private string GetBGName(EffectBackData data)
        {
            return "Textback_" + data?.name;
        }
        /// <summary>
        /// Returns the text root's child named for its background config, or null when the type has
        /// no config or no such child exists.
        /// </summary>
        private Transform GetBGNode(ItemText itemText)
        {
            if (EffectCommon.Instance.AllConfForEnums.TryGetValue(itemText.effectBackTypeEnum, out var data) == true)
            {
                return itemText.Root.transform.Find(GetBGName(data));
            }
            return null;
        }
    }
}
