/*
 * Hover trigger for a key-switch entry. When MouseHoverBase asks for a tip, it opens
 * DlgKeySwitchEntryTip at the screen position of its own bottom-left corner. It then connects the
 * tip's pointer enter and exit to the base-class handlers.
 */
using UnityEngine;
using SylaTec;

namespace EltaTix
{
    [RequireComponent(typeof(RectTransform))]
    class KeySwitchEntryHoverTip : MouseHoverBase
    {
        protected override DlgBase CreateTipPanel()
        {
            DlgKeySwitchEntryTip dlg = UIManager.Instance.Open<DlgKeySwitchEntryTip>();

            // 获得左下角屏幕坐标
            Vector3[] corners = new Vector3[4];
            (this.transform as RectTransform).GetWorldCorners(corners);
            Vector2 screen_point = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
            dlg.SetPanel(screen_point);

            dlg.onPointerEnter += OnEnterShowingTipPanel;
            dlg.onPointerExit += OnExitShowingTipPanel;

            return dlg;
        }
    }
}
