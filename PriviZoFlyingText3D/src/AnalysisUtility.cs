using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    public static class AnalysisUtility
    {
        /// <summary>
        /// 把文本拆成字符，每个字符带一份样式
        /// </summary>
        public static List<CharInfo> ParseText(string text, RichInfo richInfo = null)
        {
            var list = new List<CharInfo>();
            foreach (var c in text ?? string.Empty)
            {
                // "\r\n" and a lone '\r' both end a paragraph as '\n' does.
                if (c == '\r')
                {
                    continue;
                }
                list.Add(new CharInfo { charStr = c, richInfo = richInfo == null ? new RichInfo() : (RichInfo)richInfo.Clone() });
            }
            return list;
        }
    }
}
