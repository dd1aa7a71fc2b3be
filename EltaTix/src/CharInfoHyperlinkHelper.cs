using System.Collections.Generic;
using System.Text;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Hyperlink;

namespace EltaTix
{
    /// <summary>
    /// The hyperlink target made of a character range of a text (positions over the whole text,
    /// in either order); the link is kept on each character of the range.
    /// </summary>
    public class CharInfoHyperlinkHelper : IHyperlinkInstance
    {
        private readonly ItemText _itemText;
        private readonly int _start;
        private readonly int _end;

        public CharInfoHyperlinkHelper(ItemText itemText, int anchorPosition, int focusPosition)
        {
            _itemText = itemText;
            _start = System.Math.Min(anchorPosition, focusPosition);
            _end = System.Math.Max(anchorPosition, focusPosition);
        }

        private List<CharInfo> CharInfos
        {
            get { return _itemText.ParagraphInfo.GetRangeCharInfos(_start, _end); }
        }

        public bool CanSetHyperlink
        {
            get { return CharInfos.Count > 0; }
        }

        public void SetHyperlinkData(IHyperlinkData hyperlinkData)
        {
            CharInfos.SetHyperlinkData(hyperlinkData);
        }

        // The link of the first linked character of the range.
        public IHyperlinkData GetHyperlinkData()
        {
            foreach (var charInfo in CharInfos)
            {
                if (charInfo.hasHyperlink)
                {
                    return charInfo.hyperlinkInfo.hyperlinkData;
                }
            }
            return null;
        }

        public IHyperlinkCopyData GetCopyHyperlinkData()
        {
            return new HyperlinkCopyData(GetHyperlinkData(), GetString());
        }

        public void DeleteHyperlink()
        {
            CharInfos.SetHyperlinkData(null);
        }

        /// <summary>
        /// The run of characters around the first linked character of the range that carry the
        /// same link; the range itself when none is linked.
        /// </summary>
        public CharInfoHyperlinkHelper GetCharInfoWithSameData()
        {
            IHyperlinkData data = GetHyperlinkData();
            if (data == null)
            {
                return this;
            }
            List<CharInfo> all = _itemText.ParagraphInfo.GetRangeCharInfos(0, int.MaxValue);
            int first = _start;
            while (first < all.Count && all[first].hyperlinkInfo.hyperlinkData != data)
            {
                first++;
            }
            int start = first;
            while (start > 0 && all[start - 1].hyperlinkInfo.hyperlinkData == data)
            {
                start--;
            }
            int end = first;
            while (end < all.Count && all[end].hyperlinkInfo.hyperlinkData == data)
            {
                end++;
            }
            return new CharInfoHyperlinkHelper(_itemText, start, end);
        }

        public string GetString()
        {
            StringBuilder text = new StringBuilder();
            foreach (var charInfo in CharInfos)
            {
                text.Append(charInfo.charStr);
            }
            return text.ToString();
        }
    }
}
