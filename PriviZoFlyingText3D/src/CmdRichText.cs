using System;
using System.Collections.Generic;
using System.Text;

namespace PriviZo.FlyingText3D
{
    public static class CmdRichText
    {
        /// <summary>
        /// 用户输入的文本（没有富文本标签时原样返回）
        /// </summary>
        public static string DeEncodeUserTag(string text)
        {
            return text ?? string.Empty;
        }

        /// <summary>
        /// 一个标签在原文里的位置：charTagStartIndex 为 '&lt;'，charTagEndIndex 为 '&gt;' 之后
        /// </summary>
        public class TagData
        {
            public string tagName;
            public string tagValue;
            public bool isHeadTag;
            public int charTagStartIndex;
            public int charTagEndIndex;
        }

        /// <summary>
        /// 找出 text 里的全部标签（&lt;b&gt;、&lt;color=#fff&gt;、&lt;/b&gt;），text 变为去掉标签的文字
        /// </summary>
        public static List<TagData> ParseString(ref string text)
        {
            var tags = new List<TagData>();
            if (string.IsNullOrEmpty(text))
            {
                return tags;
            }
            var plain = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int end = text[i] == '<' ? text.IndexOf('>', i + 1) : -1;
                if (end > i + 1 && text.IndexOf('<', i + 1, end - i - 1) < 0)
                {
                    string body = text.Substring(i + 1, end - i - 1);
                    var tag = new TagData { isHeadTag = body[0] != '/', charTagStartIndex = i, charTagEndIndex = end + 1 };
                    body = body.TrimStart('/');
                    int eq = body.IndexOf('=');
                    tag.tagName = eq < 0 ? body : body.Substring(0, eq);
                    tag.tagValue = eq < 0 ? null : body.Substring(eq + 1);
                    tags.Add(tag);
                    i = end + 1;
                }
                else
                {
                    plain.Append(text[i]);
                    i++;
                }
            }
            text = plain.ToString();
            return tags;
        }

        /// <summary>
        /// 去掉标签后第 index 个字起 length 个字，带着覆盖它们的标签
        /// </summary>
        public static string GetSelectRichText(string richText, int index, int length)
        {
            string plain = richText;
            var tags = ParseString(ref plain);
            index = Math.Max(0, Math.Min(index, plain.Length));
            length = Math.Max(0, Math.Min(length, plain.Length - index));
            var result = new StringBuilder();
            var open = new List<TagData>();
            int plainIndex = 0;
            int tagIndex = 0;
            for (int i = 0; i <= richText.Length && plainIndex <= index + length; i++)
            {
                if (tagIndex < tags.Count && tags[tagIndex].charTagStartIndex == i)
                {
                    var tag = tags[tagIndex++];
                    if (tag.isHeadTag)
                    {
                        open.Add(tag);
                    }
                    else
                    {
                        open.RemoveAll(t => t.tagName == tag.tagName);
                    }
                    if (plainIndex > index && plainIndex < index + length)
                    {
                        result.Append(richText, tag.charTagStartIndex, tag.charTagEndIndex - tag.charTagStartIndex);
                    }
                    i = tag.charTagEndIndex - 1;
                    continue;
                }
                if (plainIndex == index)
                {
                    open.ForEach(t => result.Append(richText, t.charTagStartIndex, t.charTagEndIndex - t.charTagStartIndex));
                }
                if (i < richText.Length && plainIndex >= index && plainIndex < index + length)
                {
                    result.Append(richText[i]);
                }
                plainIndex++;
            }
            for (int i = open.Count - 1; i >= 0; i--)
            {
                result.Append("</").Append(open[i].tagName).Append('>');
            }
            return result.ToString();
        }
    }
}
