using System.Collections.Generic;
using PriviZo.Hyperlink;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 3D文字的输入框：选区为全文字符序号 selectionAnchorPosition 到 selectionFocusPosition；
    /// 失去输入时组件停用
    /// </summary>
    public class FlyingText3DInput : MonoBehaviour
    {
        public class EndEditEvent : UnityEvent<string> { }

        public class ValueChangeEvent : UnityEvent<Transform, string> { }

        public EndEditEvent onEndEdit = new EndEditEvent();
        public ValueChangeEvent onValueChange = new ValueChangeEvent();

        //编辑时有焦点，结束编辑时失去焦点
        public bool IsFocus { get; private set; }

        //为 false 时输入不改变文字颜色
        public static bool NeedChangeColor = true;
        public static Color32 caretColor = Text3DSetting.FontColor;

        public List<Paragraph> ParagraphInfo = new List<Paragraph>();
        public int selectionAnchorPosition;
        public int selectionFocusPosition;

        public bool hasSelection
        {
            get { return selectionAnchorPosition != selectionFocusPosition; }
        }

        public bool CanHyperlink
        {
            get { return hasSelection; }
        }

        public bool HasHyperlink
        {
            get { return HyperlinkData != null; }
        }

        /// <summary>
        /// 选区里第一个带超链接字符的超链接
        /// </summary>
        public IHyperlinkData HyperlinkData
        {
            get
            {
                foreach (var charInfo in SelectedChars())
                {
                    if (charInfo.hasHyperlink)
                    {
                        return charInfo.hyperlinkInfo.hyperlinkData;
                    }
                }
                return null;
            }
        }

        public void SetHyperlinkData(IHyperlinkData hyperlinkData, string hyperlinkName)
        {
            hyperlinkData.HyperlinkName = hyperlinkName;
            foreach (var charInfo in SelectedChars())
            {
                charInfo.hyperlinkInfo = new CharHyperlinkInfo { hyperlinkData = hyperlinkData };
            }
        }

        /// <summary>
        /// 光标处（选区终点前）带超链接的字符，没有时为 null
        /// </summary>
        public CharInfo GetChooseHyperlinkCharInfo()
        {
            var chars = ParagraphHelper.GetRangeCharInfos(ParagraphInfo, 0, selectionFocusPosition);
            if (chars.Count > 0 && chars[chars.Count - 1].hasHyperlink)
            {
                return chars[chars.Count - 1];
            }
            return null;
        }

        public void DeactivateInputField()
        {
            selectionAnchorPosition = selectionFocusPosition;
            IsFocus = false;
            enabled = false;
        }

        private List<CharInfo> SelectedChars()
        {
            return ParagraphHelper.GetRangeCharInfos(ParagraphInfo, selectionAnchorPosition, selectionFocusPosition);
        }
    }
}
