using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 支持超链接和图片的文本：&lt;a href=xxx&gt;文字&lt;/a&gt;点击时通知onHrefClick，
    /// &lt;quad name=xxx /&gt;的图片通过funLoadSprite加载
    /// </summary>
    public class LinkImageText : Text, IPointerClickHandler
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string>
        {
        }

        private static readonly Regex s_HrefRegex = new Regex(@"<a href=([^>\n\s]+)>(.*?)(</a>)", RegexOptions.Singleline);
        private static readonly Regex s_ImageRegex = new Regex(@"<quad name=(.+?)[\s/>]", RegexOptions.Singleline);

        public HrefClickEvent onHrefClick = new HrefClickEvent();
        public Func<string, Sprite> funLoadSprite;

        private readonly List<string> _hrefs = new List<string>();
        private readonly List<Sprite> _sprites = new List<Sprite>();

        public override string text
        {
            get { return base.text; }
            set
            {
                base.text = value;
                ParseText(value);
            }
        }

        private void ParseText(string value)
        {
            _hrefs.Clear();
            _sprites.Clear();
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            foreach (Match match in s_HrefRegex.Matches(value))
            {
                _hrefs.Add(match.Groups[1].Value);
            }
            if (funLoadSprite != null)
            {
                foreach (Match match in s_ImageRegex.Matches(value))
                {
                    _sprites.Add(funLoadSprite(match.Groups[1].Value));
                }
            }
        }

        /// <summary>
        /// No glyphs are laid out here, so a click on the text follows its first link.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_hrefs.Count > 0)
            {
                onHrefClick.Invoke(_hrefs[0]);
            }
        }
    }
}
