/*
 * Walks the user through the transition panel in three steps. OnEnter finds the highlight and
 * content panels by child name, wires each Next button and the shared Previous and Skip buttons to
 * log a statistic before moving, and asks over the event bus for the on-screen targets.
 * AnswerCallback turns those targets into steps and then starts at step 0: the toggle and effect
 * pair shown together as step 0, direction as step 1 and apply as step 2. OnExit drops the answer
 * listener that OnEnter added.
 */
using System.Collections.Generic;
using UnityEngine;
using ND.PPT.Desktop;
using UnityEngine.UI;
using SyteNia;
using SylaTec;

namespace EltaTix
{
    [UIResInfo(ResPath = EditorResPath.Bundle_DlgGuideTransition)]
    public class DlgGuideTransition : DlgGuideDetailBase
    {
        /// <summary>
        /// Each Guide field is handed to a step as its Guide, and the Content field of the same
        /// name as its Contnet; all are looked up again on every OnEnter.
        /// </summary>
        RectTransform _titleGuide;
        RectTransform _effectGuide;
        RectTransform _directionGuide;
        RectTransform _applyGuide;
        RectTransform _titleContent;
        RectTransform _effectContent;
        RectTransform _directionContent;
        RectTransform _applyContent;

        protected override void OnEnter()
        {
            base.OnEnter();

            _titleGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "TitleGuide");
            _effectGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "EffectGuide");
            _directionGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "DirectionGuide");
            _applyGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "ApplyGuide");
            _titleContent = TransformHelper.FindComponent<RectTransform>(this.transform, "TitleContent");
            _effectContent = TransformHelper.FindComponent<RectTransform>(this.transform, "EffectContent");
            _directionContent = TransformHelper.FindComponent<RectTransform>(this.transform, "DirectionContent");
            _applyContent = TransformHelper.FindComponent<RectTransform>(this.transform, "ApplyContent");
            // Statistics keys by step: CurIndex 0 is the grouped toggle and effect step, 1 is
            // direction, 2 is apply.
            var effectKey = "EffectContent";
            var directionKey = "DirectionContent";
            var applyKey = "ApplyContent";
            // Next buttons log a fixed key per panel rather than reading CurIndex; the effect
            // panel's button serves step 0, since title and effect share that step.
            TransformHelper.FindComponent<Button>(this.transform, "EffectContent/Button", () =>
            {
                GuideStatisticMgr.Instance.TransitionNext(effectKey);
                NextGuideEvent();
            });
            TransformHelper.FindComponent<Button>(this.transform, "DirectionContent/Button", () =>
            {
                GuideStatisticMgr.Instance.TransitionNext(directionKey);
                NextGuideEvent();
            });
            TransformHelper.FindComponent<Button>(this.transform, "ApplyContent/Button", () =>
            {
                GuideStatisticMgr.Instance.TransitionNext(applyKey);
                NextGuideEvent();
            });
            // Logged before PreviousGuideEvent changes CurIndex, so the key names the step the
            // user leaves.
            PreviousBtn = TransformHelper.FindComponent<Button>(this.transform, "PreviousBtn", () =>
            {
                // A CurIndex outside 0 to 2 matches no case, so nothing is logged but the move
                // back still happens.
                switch (CurIndex)
                {
                    case 0:
                        GuideStatisticMgr.Instance.TransitionPre(effectKey);
                        break;
                    case 1:
                        GuideStatisticMgr.Instance.TransitionPre(directionKey);
                        break;
                    case 2:
                        GuideStatisticMgr.Instance.TransitionPre(applyKey);
                        break;
                }
                PreviousGuideEvent();
            });
            // Skip logs the current step's key, then ends the whole guide.
            PassBtn = TransformHelper.FindComponent<Button>(this.transform, "PassBtn", () =>
            {
                // Same index-to-key mapping as the Previous switch, so a key change has to be made
                // in both.
                switch (CurIndex)
                {
                    case 0:
                        GuideStatisticMgr.Instance.TransitionSkip(effectKey);
                        break;
                    case 1:
                        GuideStatisticMgr.Instance.TransitionSkip(directionKey);
                        break;
                    case 2:
                        GuideStatisticMgr.Instance.TransitionSkip(applyKey);
                        break;
                }
                PassGuideEvent();
            });
            // Register before dispatching, because the answer may come back inside DispatchEvent.
            EventBus.Instance.AddListener<AnswerGuideTransitionEvent>(AnswerGuideTransitionEvent.Answer, AnswerCallback);

            // With no answer there is nothing to highlight, so the dialog closes itself.
            if (!EventBus.Instance.DispatchEvent<RequestGuideTransitionEvent>(new RequestGuideTransitionEvent(RequestGuideTransitionEvent.Request)))
            {
                CloseSelf();
            }
            // Recorded as passed on every entry, even when the dialog has already closed.
            DetailGuideManager.Instance.PassDetailGuide(DetailGuideManager.DetailGuideType.Transition);
        }

        /// <summary>
        /// Without this removal, a later answer event would add steps to a dialog that has already
        /// exited.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            EventBus.Instance.RemoveListener<AnswerGuideTransitionEvent>(AnswerGuideTransitionEvent.Answer, AnswerCallback);
        }

        void AnswerCallback(AnswerGuideTransitionEvent data)
        {
            // Group order and step count must stay in step with the switch cases in OnEnter.
            AddGuideGroup(new List<DetailGuideObj>
            {
                new DetailGuideObj()
                {
                    // The title highlight frames the toggle, so in step 0 the toggle and the
                    // LeftRT target with the effect panel are highlighted together.
                    Target = data.ToggleRT,
                    Guide = _titleGuide,
                    Contnet = _titleContent,
                },
                new DetailGuideObj()
                {
                    Target = data.LeftRT,
                    Guide =_effectGuide,
                    Contnet = _effectContent,
                }
            });
            // Direction is step 1, matching directionKey in both switches.
            AddGuide(new DetailGuideObj()
            {
                Target = data.DirectionRT,
                Guide = _directionGuide,
                Contnet = _directionContent
            });
            // The apply step highlights the preview target rather than a separate apply control.
            AddGuide(new DetailGuideObj
            {
                Target = data.PreviewRT,
                Guide = _applyGuide,
                Contnet = _applyContent
            });
            // Switching only after every step is added makes index 0 the grouped toggle and effect
            // step.
            SwitchGuideIndex(0);
        }

    }
}
