/*
 * Shortens a UI Text to fit its RectTransform width, adding "..." when the content is too wide.
 * SetTextContent stores the full string and fits it, and each change to the rect's dimensions fits
 * the stored string again. textContent keeps the untruncated text while Text.text receives the
 * fitted form.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace EltaTix
{
    //文本内容添加处理
    //用图片当背景色设置范围，当文本内容超出这个范围的时候就会追加'...'
    class TextContentAdapter : MonoBehaviour
    {
        RectTransform rectTrans = null;

        Text text;

        public string textContent = string.Empty;

        private void Awake()
        {
            rectTrans = this.transform as RectTransform;
            this.text = this.transform.GetComponent<Text>();
        }

        private void OnRectTransformDimensionsChange()
        {
            this.AdaptTextContent();
        }

        private void AdaptTextContent()
        {
            // Nothing changes while the object is inactive, before the rect has any width, without
            // a Text, or with empty content.
            if (gameObject.activeSelf && rectTrans.rect.width > 0 && this.text != null && !string.IsNullOrEmpty(this.textContent))
            {
                TextGenerator textGenerator = new TextGenerator();
                // The settings come from this Text, so each candidate is measured with its own
                // font and style.
                TextGenerationSettings textTitleSetting = this.text.GetGenerationSettings(Vector2.zero);
                string ellipsis = "...";
                this.ReplaceEllipsis(textGenerator, textTitleSetting, this.textContent, this.textContent, ellipsis);
            }
        }

        void ReplaceEllipsis(TextGenerator textGenerator, TextGenerationSettings textTitleSetting, string targetContent, string originalContent, string ellipsis)
        {
            try
            {
                // Each recursion removes one character from originalContent and tries again with
                // the ellipsis appended; once the original is empty, characters come off the
                // ellipsis instead. Example: if "Hello" is too wide but "Hel..." fits, the tries
                // are "Hello", "Hell..." and "Hel...", and "Hel..." is shown. Recursion depth
                // grows with the number of characters removed.
                float width = textGenerator.GetPreferredWidth(targetContent, textTitleSetting);
                if (width <= rectTrans.rect.width)
                {
                    this.text.text = targetContent;
                }
                else
                {
                    if (originalContent.Length >= 1)
                    {
                        originalContent = originalContent.Remove(originalContent.Length - 1, 1);
                    }
                    else if (ellipsis.Length >= 1)
                    {
                        ellipsis = ellipsis.Remove(ellipsis.Length - 1, 1);
                    }
                    targetContent = string.Format("{0}{1}", originalContent, ellipsis);
                    ReplaceEllipsis(textGenerator, textTitleSetting, targetContent, originalContent, ellipsis);
                }
            }
            catch (Exception ex)
            {
                // On any error, the latest candidate is shown as it stands.
                LogHelper.LogError(ex, "");
                this.text.text = targetContent;
            }
        }

        public void SetTextContent(string textContent)
        {
            this.textContent = textContent;
            this.AdaptTextContent();
        }
    }

}
