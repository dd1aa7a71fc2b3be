/*
 * Runs a step-by-step guide over the scene preview screen and records a statistic for each next,
 * previous and skip press. OnEnter caches the guide and content rectangles, wires the buttons,
 * listens for the answer event and dispatches the request. AnswerCallback then turns the answered
 * rectangles into three steps and shows the first. The button handlers read CurIndex as 0 for the
 * title step, 1 for the preview-and-detail group and 2 for the apply step. OnEnter marks the scene
 * preview detail guide as passed on every entry, whether or not the request succeeds.
 */
using UnityEngine;
using ND.PPT.Desktop;
using UnityEngine.UI;
using SyteNia;
using SylaTec;
using System.Collections.Generic;

namespace EltaTix
{
    [UIResInfo(ResPath = EditorResPath.Bundle_DlgGuideScenePreview)]
    public class DlgGuideScenePreview : DlgGuideDetailBase
    {
        RectTransform _titleGuide;
        RectTransform _effectGuide;
        RectTransform _preivewGuide;
        RectTransform _detailGuide;
        RectTransform _applyGuide;
        RectTransform _titleContent;
        RectTransform _effectContent;
        RectTransform _preivewContent;
        RectTransform _detailContent;
        RectTransform _applyContent;

        protected override void OnEnter()
        {
            base.OnEnter();

            _titleGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "TitleGuide");
            _effectGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "EffectGuide");
            _preivewGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "PreviewGuide");
            _detailGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "DetailGuide");
            _applyGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "ApplyGuide");
            _titleContent = TransformHelper.FindComponent<RectTransform>(this.transform, "TitleContent");
            _effectContent = TransformHelper.FindComponent<RectTransform>(this.transform, "EffectContent");
            _preivewContent = TransformHelper.FindComponent<RectTransform>(this.transform, "PreviewContent");
            _detailContent = TransformHelper.FindComponent<RectTransform>(this.transform, "DetailContent");
            _applyContent = TransformHelper.FindComponent<RectTransform>(this.transform, "ApplyContent");

            // Statistic keys shared by the next, previous and skip handlers, so all three report
            // the same name for a step; they match the content object names.
            var titleKey = "TitleContent";
            var detailKey = "DetailContent";
            var applyKey = "ApplyContent";

            // Each content panel's own button logs a next press for its step and then advances.
            // The preview content, which AnswerCallback groups with the detail panel, gets no
            // handler here.
            TransformHelper.FindComponent<Button>(this.transform, "TitleContent/Button", () =>
            {
                GuideStatisticMgr.Instance.ScenePreviewNext(titleKey);
                NextGuideEvent();
            });
            TransformHelper.FindComponent<Button>(this.transform, "DetailContent/Button", () =>
            {
                GuideStatisticMgr.Instance.ScenePreviewNext(detailKey);
                NextGuideEvent();
            });
            TransformHelper.FindComponent<Button>(this.transform, "ApplyContent/Button", () =>
            {
                GuideStatisticMgr.Instance.ScenePreviewNext(applyKey);
                NextGuideEvent();
            });
            // Previous and skip read CurIndex before calling PreviousGuideEvent or PassGuideEvent,
            // so the statistic names the step the user left. An index outside 0 to 2 logs nothing,
            // but the guide still moves.
            PreviousBtn = TransformHelper.FindComponent<Button>(this.transform, "PreviousBtn", () =>
            {
                switch (this.CurIndex)
                {
                    case 0:
                        GuideStatisticMgr.Instance.ScenePreviewPre(titleKey);
                        break;
                    case 1:
                        GuideStatisticMgr.Instance.ScenePreviewPre(detailKey);
                        break;
                    case 2:
                        GuideStatisticMgr.Instance.ScenePreviewPre(applyKey);
                        break;
                }
                PreviousGuideEvent();
            });
            PassBtn = TransformHelper.FindComponent<Button>(this.transform, "PassBtn", () =>
            {
                switch (this.CurIndex)
                {
                    case 0:
                        GuideStatisticMgr.Instance.ScenePreviewSkip(titleKey);
                        break;
                    case 1:
                        GuideStatisticMgr.Instance.ScenePreviewSkip(detailKey);
                        break;
                    case 2:
                        GuideStatisticMgr.Instance.ScenePreviewSkip(applyKey);
                        break;
                }
                PassGuideEvent();
            });
            // Registered before the request so that an answer raised during the dispatch reaches
            // AnswerCallback.
            EventBus.Instance.AddListener<AnswerGuideScenePreviewEvent>(AnswerGuideScenePreviewEvent.Answer, AnswerCallback);

            // A false dispatch result closes the dialog without building any step.
            if (!EventBus.Instance.DispatchEvent<RequestGuideScenePreviewEvent>(new RequestGuideScenePreviewEvent(RequestGuideScenePreviewEvent.Request)))
            {
                CloseSelf();
            }
            // Runs on both paths above, so entering the dialog is enough to record the scene
            // preview guide as passed.
            DetailGuideManager.Instance.PassDetailGuide(DetailGuideManager.DetailGuideType.ScenePreview);
        }

        protected override void OnExit()
        {
            base.OnExit();
            EventBus.Instance.RemoveListener<AnswerGuideScenePreviewEvent>(AnswerGuideScenePreviewEvent.Answer, AnswerCallback);
        }

        void AnswerCallback(AnswerGuideScenePreviewEvent data)
        {
            // Step 0 highlights Bg2RT. Its start callback first runs DownAction and then, when
            // Bg2RT exists, stretches the title guide and content to Bg2RT's height. UpAction is
            // passed as the step's end callback.
            AddGuide(new DetailGuideObj()
            {
                Target = data.Bg2RT,
                Guide = _titleGuide,
                Contnet = _titleContent,
                OnGuideStart = ()=>
                {
                    data.DownAction();
                    if (data.Bg2RT != null)
                    {
                        _titleGuide.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, data.Bg2RT.rect.height);
                        _titleContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, data.Bg2RT.rect.height);
                    }
                },
                OnGuideEnd = data.UpAction
            });
            // Preview and detail are added as one group, which forms step 1; the OnEnter handlers
            // log that step under the detail key.
            AddGuideGroup(new List<DetailGuideObj>
            {
                new DetailGuideObj()
                {
                    Target = data.SceneRT,
                    Guide = _preivewGuide,
                    Contnet = _preivewContent,
                },
                new DetailGuideObj()
                {
                    Target = data.DetailRT,
                    Guide = _detailGuide,
                    Contnet = _detailContent,
                }
            });
            // Step 2 highlights the apply target.
            AddGuide(new DetailGuideObj()
            {
                Target = data.ApplyRT,
                Guide = _applyGuide,
                Contnet = _applyContent
            });

            // Shows the first step once all the steps are registered.
            SwitchGuideIndex(0);

        }

    }

}
