using System;
using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    public static class ParagraphHelper
    {
        /// <summary>
        /// 按换行符分段，换行符留在其段落末尾；空文本为一个空段落
        /// </summary>
        public static List<List<CharInfo>> SplitParagraph(List<CharInfo> charInfos)
        {
            var paragraphs = new List<List<CharInfo>> { new List<CharInfo>() };
            foreach (var charInfo in charInfos)
            {
                paragraphs[paragraphs.Count - 1].Add(charInfo);
                if (charInfo.charStr == '\n')
                {
                    paragraphs.Add(new List<CharInfo>());
                }
            }
            return paragraphs;
        }

        /// <summary>
        /// 两个位置（全文的字符序号，先后不限）之间的字符
        /// </summary>
        public static List<CharInfo> GetRangeCharInfos(this List<Paragraph> paragraphs, int anchorPosition, int focusPosition)
        {
            var all = new List<CharInfo>();
            foreach (var paragraph in paragraphs)
            {
                all.AddRange(paragraph.charInfos);
            }
            int start = System.Math.Max(System.Math.Min(anchorPosition, focusPosition), 0);
            int end = System.Math.Min(System.Math.Max(anchorPosition, focusPosition), all.Count);
            return start < end ? all.GetRange(start, end - start) : new List<CharInfo>();
        }

        /// <summary>
        /// 每个字符带上超链接，为 null 时去掉超链接
        /// </summary>
        public static void SetHyperlinkData(this List<CharInfo> charInfos, PriviZo.Hyperlink.IHyperlinkData hyperlinkData)
        {
            foreach (var charInfo in charInfos)
            {
                charInfo.hyperlinkInfo = new CharHyperlinkInfo { hyperlinkData = hyperlinkData };
            }
        }

        public static List<Paragraph> CloneListParagraph(List<Paragraph> paragraphs)
        {
            return paragraphs.ConvertAll(p =>
            {
                var c = new Paragraph
                {
                    index = p.index, paragraphExtend = (ParagraphExtend)p.paragraphExtend.Clone(), textNumberInfo = p.textNumberInfo,
                    startIndex = p.startIndex, endIndex = p.endIndex, animationId = p.animationId, isCtrlCHSHeadAndTail = p.isCtrlCHSHeadAndTail
                };
                c.InsertCharInfo(p.charInfos.ConvertAll(x => (CharInfo)x.Clone()), 0);
                return c;
            });
        }

        public static string GetText(List<Paragraph> paragraphs)
        {
            var text = new System.Text.StringBuilder();
            foreach (var paragraph in paragraphs)
            {
                foreach (var charInfo in paragraph.charInfos)
                {
                    text.Append(charInfo.charStr);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// 光标（全文字符序号）前的字符，光标在开头时为第一个字符，没有字符时为 null
        /// </summary>
        public static CharInfo GetCaretCharInfo(List<Paragraph> paragraphs, int caretPosition)
        {
            var chars = GetRangeCharInfos(paragraphs, 0, int.MaxValue);
            if (chars.Count == 0)
            {
                return null;
            }
            return chars[Math.Max(0, Math.Min(caretPosition, chars.Count) - 1)];
        }

        /// <summary>
        /// 按段落顺序给编号：同一级别、同一编号类型的连续段落依次加一，遇到无编号的段落重新计数
        /// </summary>
        public static void UpdateTextNumber(List<Paragraph> paragraphs)
        {
            var counters = new Dictionary<int, int>();
            foreach (var paragraph in paragraphs)
            {
                var number = paragraph.textNumberInfo as TextNumber;
                if (number == null || number.NumberType == TextNumberType.None)
                {
                    counters.Clear();
                    continue;
                }
                int count;
                counters.TryGetValue(number.ListLevel, out count);
                counters[number.ListLevel] = ++count;
                number.Number = number.StartValue + count - 1;
                foreach (var level in new List<int>(counters.Keys))
                {
                    if (level > number.ListLevel)
                    {
                        counters.Remove(level);
                    }
                }
            }
        }
    }
}
