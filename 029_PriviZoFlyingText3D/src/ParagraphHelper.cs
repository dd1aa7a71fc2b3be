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
        public static List<CharInfo> GetRangeCharInfos(List<Paragraph> paragraphs, int anchorPosition, int focusPosition)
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
    }
}
