using System;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// The color panel opened at a screen point. Each choice is reported to the callback with a
    /// state: Preview while choosing, Set when confirmed, Cancel, and CancelAndClosePanel when the
    /// panel closes without a confirmed color. A click on one of the color buttons under "Colors"
    /// sets that button's color.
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

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            foreach (Button button in transform.FindDeepChild("Colors").GetComponentsInChildren<Button>(true))
            {
                Color32 color = button.GetComponent<Image>().color;
                button.onClick.AddListener(() => OnSetColor(color));
            }
        }

        private void OnSetColor(Color32 color)
        {
            _isSet = true;
            _callback?.Invoke(State.Set, new EditColorInfo
            {
                infoType = CommonColorInfoType.image,
                infoValue = new EditColorInfo.ColorValue { color = color }
            });
            CloseSelf();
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
