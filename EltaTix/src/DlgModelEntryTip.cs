/*
 * Hover tip dialog that shows a title and a body text for a model entry. OnEnter looks up its
 * RectTransform and the "Title" and "Content" texts, and listens for pointer enter and exit on
 * itself. It relays those events to callbacks supplied by the caller. SetPanel, which positions
 * the panel and fills the texts, depends on the lookups from OnEnter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
using UnityEngine.EventSystems;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgmodeltip.ab")]
    public class DlgModelEntryTip : DlgBase
    {
        private RectTransform _containerRT = null;
        private Text _txtTitle = null;
        private Text _txtContent = null;
        private RectTransform _contentRT = null;

        public Action onPointerEnter;
        public Action onPointerExit;

        protected override void OnEnter()
        {
            base.OnEnter();

            _containerRT = transform as RectTransform;
            _txtTitle = transform.FindDeepChildComponent<Text>("Title");
            _txtContent = transform.FindDeepChildComponent<Text>("Content");

            PointerEnterEventListener.Get(_containerRT.gameObject).AddListener(OnPointerEnter);
            PointerExitEventListener.Get(_containerRT.gameObject).AddListener(OnPointerExit);
        }

        public void SetPanel(Vector2 anchorPosition, string title, string content)
        {
            // y is fixed at -162, while x is rounded and moved right by 30, so 215.4 becomes 215 +
            // 30 = 245. A title or content text that was not found is skipped rather than written.
            anchorPosition.y = -162;
            anchorPosition.x = Mathf.RoundToInt(anchorPosition.x) + 30;

            _containerRT.anchoredPosition = anchorPosition;

            if (_txtTitle)
            {
                _txtTitle.text = title;
            }

            if (_txtContent)
            {
                _txtContent.text = content;
            }
        }

        void OnPointerEnter(PointerEventData eventData)
        {
            if (onPointerEnter != null)
            {
                onPointerEnter();
            }
        }

        void OnPointerExit(PointerEventData eventData)
        {
            // An exit counts only when the pointer position lies outside the container rectangle
            // as seen by the UI camera. Moving within the panel does not fire onPointerExit.
            bool is_contains = RectTransformUtility.RectangleContainsScreenPoint(_containerRT, eventData.position, CameraManager.UICamera);
            if (!is_contains)
            {
                if (onPointerExit != null)
                {
                    onPointerExit();
                }
            }
        }
    }
}
