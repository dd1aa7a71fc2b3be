using System;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The color panel opened at a screen point. Each choice is reported to the callback with a
    /// state: Preview while choosing, Set when confirmed, Cancel, and CancelAndClosePanel when the
    /// panel closes without a confirmed color.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgcoloredit.ab")]
    public class DlgColorEdit : DlgColorEditChild
    {
        public enum State
        {
            Preview,
            Set,
            Cancel,
            CancelAndClosePanel
        }

        private Action<State, EditColorInfo> _callback;
        private Color32 _oldColor;
        private bool _isSet;

        public static void ShowColorEditPanel(Vector3 screenPoint, Transform ignoreClickClose, Color32 oldColor, Color32 color,
            Action<State, EditColorInfo> callback)
        {
            DlgColorEdit dlg = UIManager.Instance.Open<DlgColorEdit>();
            if (dlg == null)
            {
                return;
            }
            dlg._callback = callback;
            dlg._oldColor = oldColor;
            dlg._isSet = false;
            dlg.SetIgnoreClickColose(ignoreClickClose);
            dlg.transform.position = screenPoint;
        }

        protected override void OnExit()
        {
            base.OnExit();
            if (!_isSet && _callback != null)
            {
                _callback(State.CancelAndClosePanel, new EditColorInfo
                {
                    infoType = CommonColorInfoType.image,
                    infoValue = new EditColorInfo.ColorValue { color = _oldColor }
                });
            }
            _callback = null;
        }
    }
}
