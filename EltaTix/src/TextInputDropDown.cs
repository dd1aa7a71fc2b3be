using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace EltaTix
{
    /// <summary>
    /// The font and size boxes of the text panel: a text dropdown whose list follows what is typed
    /// in its input (the typed entry is highlighted) and, for fonts, remembers recent choices.
    /// </summary>
    public class TextInputDropDown : TextDropdown
    {
        public bool UseOSFont;
        public bool EnableSaveRecentFontStyle = true;
        public event Action OnPrevOpenList;
        public event Action OnShowDropDownList;
        public event Action OnHideDropDownList;
        //highlighted entry of the open list, -1 for none
        public int curHighlightIndex = -1;
        //true while the pointer is over an entry of the open list
        public bool IsOnEnterDropDownItemToggle;
        private readonly List<string> _recentChoices = new List<string>();
        private const int MaxRecentChoices = 10;

        public override void OnPointerClick(PointerEventData eventData)
        {
            OnPrevOpenList?.Invoke();
            base.OnPointerClick(eventData);
            OnShowDropDownList?.Invoke();
        }

        public new void Hide()
        {
            base.Hide();
            IsOnEnterDropDownItemToggle = false;
            OnHideDropDownList?.Invoke();
        }

        public void ClearSelect()
        {
            RealValue = -1;
        }

        public void ResetItemHighLightToNormal()
        {
            curHighlightIndex = -1;
        }

        public void SetShowCurFontStyleInputValue(string fontName)
        {
            curHighlightIndex = options.FindIndex(o => o.text == fontName);
        }

        public void SetShowCurFontSizeInputValue(string size)
        {
            curHighlightIndex = options.FindIndex(o => o.text == size);
        }

        public void SaveRecentChoise(int index)
        {
            if (!EnableSaveRecentFontStyle || index < 0 || index >= options.Count)
            {
                return;
            }
            string text = options[index].text;
            _recentChoices.Remove(text);
            _recentChoices.Insert(0, text);
            if (_recentChoices.Count > MaxRecentChoices)
            {
                _recentChoices.RemoveAt(MaxRecentChoices);
            }
        }
    }
}
