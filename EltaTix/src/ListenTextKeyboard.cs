using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    // Types the keyboard's characters into the 3D text being edited, as the phone's text messages do
    // (MobileModel): backspace deletes, anything else is appended. While a UI input field has the keyboard
    // focus (a dialog's field), the characters are that field's alone.
    public class ListenTextKeyboard : MonoBehaviour
    {
        private bool _listening;

        public void Init()
        {
            _listening = true;
        }

        private void Update()
        {
            string typed = Input.inputString;
            if (!_listening || string.IsNullOrEmpty(typed) || !Text3DInputUtility.Instance.isFocus || IsInputFieldFocused())
            {
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (char c in typed)
            {
                if (c == '\b')
                {
                    AppendTyped(text);
                    Text3DInputUtility.Instance.input.DoBackspaceDelete();
                }
                else
                {
                    text.Append(c == '\r' ? '\n' : c);
                }
            }
            AppendTyped(text);
        }

        private static bool IsInputFieldFocused()
        {
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if (selected == null)
            {
                return false;
            }
            InputField input = selected.GetComponent<InputField>();
            TMPro.TMP_InputField tmpInput = selected.GetComponent<TMPro.TMP_InputField>();
            return (input != null && input.isFocused) || (tmpInput != null && tmpInput.isFocused);
        }

        private static void AppendTyped(StringBuilder text)
        {
            if (text.Length > 0)
            {
                Text3DInputUtility.Instance.input.Append(text.ToString());
                text.Length = 0;
            }
        }
    }
}
