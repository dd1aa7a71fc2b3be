using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 限制输入框的字符数，超出部分截掉
    /// </summary>
    public class LimitInputFieldLength : MonoBehaviour
    {
        public enum SplitType
        {
            Unicode,
        }

        public InputField input;
        public SplitType m_SplitType = SplitType.Unicode;
        public int CharacterLimit;

        /// <summary>
        /// Unicode counts each character as one, a surrogate pair or combined mark included.
        /// </summary>
        public void Check()
        {
            if (input == null || string.IsNullOrEmpty(input.text))
            {
                return;
            }
            StringInfo info = new StringInfo(input.text);
            if (info.LengthInTextElements > CharacterLimit)
            {
                input.text = info.SubstringByTextElements(0, CharacterLimit);
            }
        }
    }
}
