/*
 * Hover tip dialog for a key-switch entry. OnEnter caches the dialog's own RectTransform and a
 * "Content" text. It also listens for pointer enter and exit on itself and relays them to the
 * onPointerEnter and onPointerExit callbacks set by the caller. SetPanel writes to the container
 * found in OnEnter, so it needs OnEnter to have run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
using UnityEngine.EventSystems;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgkeyswitchtip.ab")]
    public class DlgKeySwitchEntryTip : DlgBase
    {
        private RectTransform _containerRT = null;
        private Text _txtContent = null;
        private RectTransform _contentRT = null;

        public Action onPointerEnter;
        public Action onPointerExit;

        protected override void OnEnter()
        {
            base.OnEnter();

            _containerRT = transform as RectTransform;
            _txtContent = transform.FindDeepChildComponent<Text>("Content");

            PointerEnterEventListener.Get(_containerRT.gameObject).AddListener(OnPointerEnter);
            PointerExitEventListener.Get(_containerRT.gameObject).AddListener(OnPointerExit);
        }

        public void SetPanel(Vector2 anchorPosition)
        {
            // The y value is fixed at -200 whatever the caller passes. Only x follows the input,
            // rounded to a whole pixel and moved right by 271, so x 100.6 becomes 101 + 271 = 372.
            anchorPosition.y = -200;
            anchorPosition.x = Mathf.RoundToInt(anchorPosition.x) + 271;

            _containerRT.anchoredPosition = anchorPosition;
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
            // An exit reported while the pointer still lies inside the container rectangle, tested
            // with the UI camera, is ignored. So onPointerExit fires only once the pointer is
            // really outside.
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
