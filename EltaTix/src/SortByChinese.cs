using System;
using System.Globalization;

namespace EltaTix
{
    /// <summary>
    /// A name that sorts in Chinese order (pinyin for Chinese characters).
    /// </summary>
    public class SortByChinese : IComparable<SortByChinese>
    {
        private static readonly CompareInfo ChineseCompare = CultureInfo.GetCultureInfo("zh-CN").CompareInfo;

        public string Name;

        public int CompareTo(SortByChinese other)
        {
            return ChineseCompare.Compare(Name, other == null ? null : other.Name, CompareOptions.None);
        }
    }
}
