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
    }
}
