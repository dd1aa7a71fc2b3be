using UnityEngine;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// The tip shown beside the mouse over a hyperlink.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlghyperlinkshowtip.ab")]
    public class DlgHyperlinkShowTip : DlgBase
    {
        private RectTransform _containerRT = null;
        private Text _txtTip = null;

        protected override void OnEnter()
        {
            base.OnEnter();
            _containerRT = transform.Find("Panel") as RectTransform ?? transform as RectTransform;
            _txtTip = transform.FindDeepChildComponent<Text>("Tip");
        }

        /// <summary>
        /// Shows the text with the tip's corner at the screen point.
        /// </summary>
        public void RefreashTextTip(Vector2 screenPos, string text)
        {
            if (_txtTip)
            {
                _txtTip.text = text;
            }
            Vector2 localPos;
            var parent = _containerRT.parent as RectTransform;
            if (parent != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, CameraManager.UICamera, out localPos))
            {
                _containerRT.anchoredPosition = localPos;
            }
        }
    }
}
