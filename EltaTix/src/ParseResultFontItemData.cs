/*
 * Holds one font-replacement row: the characters collected through AddCharInfo, which creates the
 * list on first use, and the chosen new font name. The old font name is read from the first
 * character's family and is null while the list is empty.
 */
using EltaTix.UI;
using PriviZo.FlyingText3D;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 列表的数据提供者
    /// </summary>
    internal class ParseResultFontItemData : IScrollItemData
    {
        //要改变字体的集合，里面的数据字体和字号可能不一样
        public List<CharInfo> charInfoList { get; private set; }

        public string oldFontName
        {
            get
            {
                if (charInfoList != null && charInfoList.Count > 0)
                {
                    return charInfoList[0].fontFamilyName;
                }
                return null;
            }
        }

        public void AddCharInfo(CharInfo charInfo)
        {
            if (charInfoList == null)
                charInfoList = new List<CharInfo>();
            charInfoList.Add(charInfo);
        }

        public string newFontName;
    }
}
