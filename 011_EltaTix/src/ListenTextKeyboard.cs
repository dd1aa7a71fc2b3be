using System.Text;
using UnityEngine;

namespace EltaTix
{
    // Types the keyboard's characters into the 3D text being edited, as the phone's text messages do
    // (MobileModel): backspace deletes, anything else is appended.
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
            if (!_listening || string.IsNullOrEmpty(typed) || !Text3DInputUtility.Instance.isFocus)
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
