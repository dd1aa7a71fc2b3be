using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix.UI.ParseReport.ScrollView
{
    /// <summary>
    /// The font chooser of a parse report row: a dropdown on the same object whose options are
    /// the row's font list, filled when the list is opened.
    /// </summary>
    public class ParseReportFontScrollView : MonoBehaviour, IPointerClickHandler
    {
        public event Action onItemListShow;
        public event Action<string> onValueChanged;

        private Dropdown _dropdown;
        private string _fontName;

        void Awake()
        {
            _dropdown = GetComponent<Dropdown>();
            if (_dropdown != null)
            {
                _dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
            }
        }

        public void SetFontName(string fontName)
        {
            _fontName = fontName;
            if (_dropdown != null && _dropdown.captionText != null)
            {
                _dropdown.captionText.text = fontName;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ParseResultFontScrollItemView row = GetComponentInParent<ParseResultFontScrollItemView>();
            if (_dropdown != null && row != null)
            {
                _dropdown.options = new List<Dropdown.OptionData>(row.GetFontList());
                int index = _dropdown.options.FindIndex(option => option.text == _fontName);
                if (index >= 0)
                {
                    _dropdown.value = index;
                }
            }
            onItemListShow?.Invoke();
        }

        private void OnDropdownValueChanged(int index)
        {
            if (index >= 0 && index < _dropdown.options.Count)
            {
                SetFontName(_dropdown.options[index].text);
                onValueChanged?.Invoke(_fontName);
            }
        }
    }
}
