/*
 * Shows a modal introduction panel that the user dismisses with a complete button. On entering, it
 * shields the guide manager, scales the panel to fit the screen and refits it on each resolution
 * change. It also gives itself an override-sorting Canvas with a raycaster, so it draws and takes
 * input above lower-ordered canvases. Pressing the button closes the dialog, lifts the shield and
 * then invokes onComplete.
 */
using UnityEngine;
using UnityEngine.UI;
using ND.PPT.Desktop;
using System;
using SylaTec;

namespace EltaTix
{
    [UIResInfo(ResPath = EditorResPath.Bundle_OperationIntroGuide)]
    class OperationIntroGuide : DlgModelBase, IModal
    {
        private RectTransform _panel;
        public event Action onComplete;

        protected override void OnEnter()
        {
            base.OnEnter();
            _panel = transform.Find("Panel") as RectTransform;
            var completeBtn = _panel.Find("CompleteBtn").GetComponent<Button>();
            completeBtn.onClick.AddListener(CompleteBtnOnClick);


            var textRT = _panel.Find("Text");
            // Gives the panel text a gradient from the top colour to the bottom colour.
            var gmc = textRT.AddComponent<GradientMesh>();
            gmc.topColor = new Color32(214, 242, 254, 255);
            gmc.bottomColor = new Color32(164, 202, 244, 255);

            GuideManager.Instance.Shield();
            // The scale is applied once right away, then again on each resolution change.
            OnResolutionChanged(null, null);
            UIResolutionViewer.Instance.OnResolutionChanged += OnResolutionChanged;

            var sgo = this.gameObject;
            var canvas = this.GetOrAddComponent<Canvas>(sgo);
            canvas.overrideSorting = true;
            canvas.sortingOrder = 30000;
            this.GetOrAddComponent<GraphicRaycaster>(sgo);
            this.GetOrAddComponent<CanvasGroup>(sgo);
        }

        private T GetOrAddComponent<T>(GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            // Unity's bool conversion also treats a destroyed component as missing, so a component
            // is added in that case too.
            if (!component)
                component = go.AddComponent<T>();
            return component;
        }

        protected override void OnExit()
        {
            base.OnExit();
            UIResolutionViewer.Instance.OnResolutionChanged -= OnResolutionChanged;
        }

        private void OnResolutionChanged(object sender, EventArgs e)
        {
            // Fits a 1600 x 900 layout inside the screen by its tighter axis: 1920 x 1080 gives
            // 1.2, while 1280 x 1024 gives min(0.8, 1.14) = 0.8.
            var scaleX = Screen.width / 1600f;
            var scaleY = Screen.height / 900f;
            var scale = Mathf.Min(scaleX, scaleY);
            _panel.localScale = new Vector3(scale, scale, 1);
        }

        private void CompleteBtnOnClick()
        {
            // The shield set in OnEnter is lifted after closing and before listeners are told.
            CloseSelf();

            GuideManager.Instance.UnShield();

            onComplete?.Invoke();
        }

        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }
        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }

    }
}
