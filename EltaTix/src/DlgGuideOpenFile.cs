/*
 * Shows a one-step guide that points at the main window's open-file control and lets the user pick
 * a presentation file from it. On entering, the dialog caches its child parts, starts the gesture
 * bounce, listens for the answer event and then dispatches the request event. The answer arrives
 * in AnswerCallback, which either builds the guide step or closes the dialog. Each of the three
 * ways the guide can end invokes onComplete: a failed request, no target control, or a click on
 * the guide. OnExit removes the answer listener that OnEnter added.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using ND.PPT.Desktop;
using SyteNia;
using DG.Tweening;
using SylaTec;

namespace EltaTix
{
    [UIResInfo(ResPath = EditorResPath.Bundle_DlgGuideOpenFile)]
    public class DlgGuideOpenFile : DlgGuideDetailBase
    {
        RectTransform _rectTransform;
        RectTransform _openFileGuide;
        RectTransform _openFileContent;
        Transform _gesture;
        RectTransform _tipTransform;
        /// <summary>
        /// Folder under Application.streamingAssetsPath in which the file picker opens.
        /// </summary>
        private const string DefaultPath = "Document";

        public event Action onComplete;

        protected override void OnEnter()
        {
            base.OnEnter();
            _rectTransform = GetComponent<RectTransform>();
            _openFileGuide = TransformHelper.FindComponent<RectTransform>(this.transform, "OpenFileGuide");
            _openFileContent = TransformHelper.FindComponent<RectTransform>(this.transform, "OpenFileContent");
            _tipTransform = TransformHelper.FindComponent<RectTransform>(transform, "Tip");

            // Infinite yoyo tween: the gesture moves 5 units down over 0.5 s with cubic easing,
            // then back, with no loop limit.
            _gesture = transform.Find("OpenFileContent/Gesture");
            _gesture.DOLocalMoveY(_gesture.localPosition.y - 5, 0.5f).SetEase(Ease.InOutCubic).SetLoops(-1, LoopType.Yoyo);

            // Registered before the request is dispatched so that an answer raised during the
            // dispatch still reaches AnswerCallback.
            EventBus.Instance.AddListener<AnswerGuideDlgMainEvent>(AnswerGuideDlgMainEvent.Answer, AnswerCallback);

            // A false result from the dispatch ends the guide at once: the dialog closes and
            // onComplete fires.
            if (!EventBus.Instance.DispatchEvent<RequestGuideDlgMainEvent>(new RequestGuideDlgMainEvent(RequestGuideDlgMainEvent.Request)))
            {
                CloseSelf();
                onComplete?.Invoke();
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            // Places the tip at half the dialog's width and minus half its height, rounded up; for
            // a 1001 x 601 rect that is (501, -301).
            _tipTransform.anchoredPosition = new Vector3(Mathf.CeilToInt(_rectTransform.rect.width / 2), -Mathf.CeilToInt(_rectTransform.rect.height / 2), _tipTransform.localPosition.z);
        }


        private void PlaySequenceFrame(Transform trans, String[] paths)
        {
            var ani = trans.GetOrAddComponent<GestureFX.SequenceFrameAnimation>();
            if (ani == null) return;
            ani.Loop = true;
            ani.SetNativeSize = false;
            ani.FPS = 60;
            ani.Init(paths);
            ani.Play();
        }

        protected override void OnExit()
        {
            base.OnExit();
            EventBus.Instance.RemoveListener<AnswerGuideDlgMainEvent>(AnswerGuideDlgMainEvent.Answer, AnswerCallback);
        }

        void AnswerCallback(AnswerGuideDlgMainEvent data)
        {
            RectTransform openfile = data.OpenFileRT;
            if (openfile != null)
            {
                // Clicking the highlighted guide opens the picker with the PPT filter in the
                // default folder and passes the chosen path to OpenFile.Open. It then fires
                // onComplete before closing.
                _openFileGuide.GetComponent<Button>().onClick.AddListener(() =>
                {
                    var path = FilePickerUtility.OpenFilePicker(FileExtendHelper.Instance.GetPPTFileFilter(), System.IO.Path.Combine(Application.streamingAssetsPath, DefaultPath), "选择文件");
                    OpenFile.Open(path);
                    onComplete?.Invoke();
                    CloseSelf();
                });
                // A single guide step with a centred pivot that highlights the answered control;
                // index 0 shows it.
                AddGuide(new DetailGuideObj()
                {
                    Target = openfile,
                    Guide = _openFileGuide,
                    Contnet = _openFileContent,
                    Pivot = new Vector2(0.5f, 0.5f)
                });
                SwitchGuideIndex(0);
            }
            else
            {
                // No target control came back, so the guide finishes without showing anything.
                CloseSelf();
                onComplete?.Invoke();
            }
        }
    }
}
