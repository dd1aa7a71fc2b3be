/*
 * Hover trigger for a model entry. Init stores a title and content, and CreateTipPanel opens
 * DlgModelEntryTip at this element's bottom-left screen position with those texts. It also
 * connects the tip's pointer callbacks to the MouseHoverBase handlers.
 */
using UnityEngine;
using SylaTec;

namespace EltaTix
{
    [RequireComponent(typeof(RectTransform))]
    class ModelEntryHoverTip : MouseHoverBase
    {
        private string _title;
        private string _content;

        /// <summary>
        /// Call this before the tip is created; otherwise SetPanel receives null title and content.
        /// </summary>
        public void Init(string title, string content)
        {
            _title = title;
            _content = content;
        }

        protected override DlgBase CreateTipPanel()
        {
            DlgModelEntryTip dlg = UIManager.Instance.Open<DlgModelEntryTip>();

            // 获得左下角屏幕坐标
            Vector3[] corners = new Vector3[4];
            (this.transform as RectTransform).GetWorldCorners(corners);
            // corners[0] is the bottom-left corner, converted to screen pixels with the UI camera
            // before SetPanel offsets it.
            Vector2 screen_point = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
            dlg.SetPanel(screen_point, _title, _content);

            dlg.onPointerEnter += OnEnterShowingTipPanel;
            dlg.onPointerExit += OnExitShowingTipPanel;

            return dlg;
        }
    }
}
