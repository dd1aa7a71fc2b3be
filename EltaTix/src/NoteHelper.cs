using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Keeps a note's rich text (the input field's &lt;b&gt;, &lt;i&gt;, &lt;color=#RRGGBB&gt;,
    /// &lt;size=n&gt; tags) as a text item, so the text toolbar can style the note like any text.
    /// </summary>
    public class NoteHelper
    {
        public ItemText itemText;

        /// <summary>
        /// Builds the text item from the note's rich text; a character takes the tags open
        /// around it.
        /// </summary>
        public void CreateNoteText(string content)
        {
            var chars = new List<CharInfo>();
            var open = new List<KeyValuePair<string, string>>();
            string text = content ?? string.Empty;
            int i = 0;
            while (i < text.Length)
            {
                int end = text[i] == '<' ? text.IndexOf('>', i + 1) : -1;
                if (end > i + 1)
                {
                    string body = text.Substring(i + 1, end - i - 1);
                    if (body[0] == '/')
                    {
                        int last = open.FindLastIndex(t => t.Key == body.Substring(1));
                        if (last >= 0)
                        {
                            open.RemoveAt(last);
                        }
                    }
                    else
                    {
                        int eq = body.IndexOf('=');
                        open.Add(new KeyValuePair<string, string>(eq < 0 ? body : body.Substring(0, eq), eq < 0 ? null : body.Substring(eq + 1)));
                    }
                    i = end + 1;
                    continue;
                }
                var charInfo = new CharInfo { charStr = text[i] };
                foreach (var tag in open)
                {
                    ApplyTag(charInfo, tag.Key, tag.Value);
                }
                chars.Add(charInfo);
                i++;
            }
            var data = new ItemDataText();
            foreach (var paragraphChars in ParagraphHelper.SplitParagraph(chars))
            {
                var paragraph = new Paragraph { index = data.ParagraphInfo.Count };
                paragraph.InsertCharInfo(paragraphChars, 0);
                data.ParagraphInfo.Add(paragraph);
            }
            data.Text = ParagraphHelper.GetText(data.ParagraphInfo);
            itemText = new ItemText(data);
        }

        /// <summary>
        /// The note's rich text from the text item: runs of characters that differ from the
        /// default style are wrapped in tags; isNoting is true when any tag was written.
        /// </summary>
        public string GetNote(out bool isNoting, BaseInstance model)
        {
            isNoting = false;
            if (itemText == null)
            {
                return string.Empty;
            }
            var result = new StringBuilder();
            var defaultInfo = new RichInfo();
            string openTags = null;
            string closeTags = null;
            foreach (var charInfo in ParagraphHelper.GetRangeCharInfos(itemText.ParagraphInfo, 0, int.MaxValue))
            {
                string close;
                string tags = GetTags(charInfo.richInfo, defaultInfo, out close);
                if (tags != openTags)
                {
                    result.Append(closeTags).Append(tags);
                    openTags = tags;
                    closeTags = close;
                    isNoting |= tags.Length > 0;
                }
                result.Append(charInfo.charStr);
            }
            result.Append(closeTags);
            return result.ToString();
        }

        private static void ApplyTag(CharInfo charInfo, string name, string value)
        {
            float size;
            switch (name)
            {
                case "b":
                    charInfo.richInfo.isBold = true;
                    break;
                case "i":
                    charInfo.richInfo.isItalic = true;
                    break;
                case "color":
                    SelectionRichEffect.SetRichTag(charInfo, RichTextTagType.FontColor, value);
                    break;
                case "size":
                    if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out size))
                    {
                        charInfo.richInfo.size = size;
                    }
                    break;
            }
        }

        private static string GetTags(RichInfo info, RichInfo defaultInfo, out string close)
        {
            var open = new StringBuilder();
            var end = new StringBuilder();
            if (info.isBold)
            {
                open.Append("<b>");
                end.Insert(0, "</b>");
            }
            if (info.isItalic)
            {
                open.Append("<i>");
                end.Insert(0, "</i>");
            }
            if (!info.color.Equals(defaultInfo.color))
            {
                Color32 c = info.color;
                open.AppendFormat("<color=#{0:X2}{1:X2}{2:X2}>", c.r, c.g, c.b);
                end.Insert(0, "</color>");
            }
            if (info.size != defaultInfo.size)
            {
                open.Append("<size=").Append(info.size.ToString(CultureInfo.InvariantCulture)).Append('>');
                end.Insert(0, "</size>");
            }
            close = end.ToString();
            return open.ToString();
        }
    }
}
