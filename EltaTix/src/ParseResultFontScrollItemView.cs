/*
 * Renders one row of a font-replacement list: the old font name, plus a font picker that Awake
 * adds to the FontScrollView child. OnRefresh seeds the pending choice from the row's
 * ParseResultFontItemData and shows it in the picker. Picker changes update only that pending
 * name, which HasChange compares against the item data.
 */
using EltaTix.UI;
using EltaTix.UI.ParseReport;
using EltaTix.UI.ParseReport.ScrollView;
using PriviZo.FlyingText3D;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 文字展示列表
    /// </summary>
    class ParseResultFontScrollItemView : CustomScrollItemView
    {
        /// <summary>
        /// 打开该窗口的计数
        /// 用于窗口的资源的更新
        /// 在所有窗口都关闭后，才释放相关资源
        /// </summary>
        static int count = 0;

        /// <summary>
        /// 获取更改的数据
        /// </summary>
        /// <returns></returns>
        public bool HasChange()
        {
            return _itemData.newFontName != this._newFontName;
        }

        public List<CharInfo> GetCharInfo()
        {
            return _itemData.charInfoList;
        }

        public string GetOldFontName()
        {
            return _itemData.oldFontName;
        }

        public string GetNewFontName()
        {
            return _newFontName;
        }

        void Awake()
        {
            // Raises the counter shared by every instance; Start lowers it and clears the cached
            // font list once it reaches zero.
            count++;
            _dropdownFontType = transform.Find("FontScrollView").gameObject.AddComponent<ParseReportFontScrollView>();
            _dropdownFontType.onItemListShow += () =>
            {
                // Opening the font list is reported to the statistics helper.
                ParseReportStatistic.ShowFontList();
            };
            _dropdownFontType.onValueChanged += (string fontName) =>
            {
                // Only the pending name changes here; the item data's newFontName is left
                // untouched.
                _newFontName = fontName;
            };
        }

        void Start()
        {
            count--;
            if (count == 0)
            {
                _fontList = null;
            }
        }

        private ParseResultFontItemData _itemData;

        private string _newFontName;

        private ParseReportFontScrollView _dropdownFontType;

        protected override void OnRefresh(IScrollItemData viewData)
        {
            base.OnRefresh(viewData);
            _itemData = viewData as ParseResultFontItemData;
            if (_itemData == null)
                throw new ArgumentNullException("itemData");
            // Reset from the item data so a selection left from an earlier refresh of this view is
            // discarded.
            _newFontName = _itemData.newFontName;

            Text oldFontNameText = transform.Find("OldFontName").GetComponent<Text>();
            oldFontNameText.text = _itemData.oldFontName;
            //创建新字体渲染
            _dropdownFontType.SetFontName(_newFontName);
        }

        private static List<Dropdown.OptionData> _fontList;

        /// <summary>
        /// Builds the shared list of font names once, from the keys of FlyingText.FontInfo. If that
        /// is null, the cached list stays empty and is not rebuilt until Start clears it.
        /// </summary>
        public List<Dropdown.OptionData> GetFontList()
        {
            if (_fontList == null)
            {
                _fontList = new List<Dropdown.OptionData>();
                var fontInfoList = FlyingText.FontInfo;
                if (fontInfoList != null)
                {
                    foreach (var item in fontInfoList)
                    {
                        _fontList.Add(new Dropdown.OptionData(item.Key));
                    }
                }
			}
            return _fontList;
        }
    }
}
