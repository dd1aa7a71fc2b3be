/*
 * Puts a localized string into the Text component on the same object, and also runs in edit mode.
 * In the editor outside play mode it only seeds MultiLanguageKey and SimplifiedChineseContent from
 * the existing text. At runtime Awake subscribes to MultiLanguageManager's language change and
 * refreshes. OnDestroy unsubscribes under the same condition, and each language change refreshes
 * the text again. A failed lookup falls back to the Chinese content, then to the key itself, and
 * OnSetContentEvent fires after every text update.
 */
using MultiLanguage;
using System;
using UnityEngine;
using UnityEngine.UI;
namespace EltaTix
{
    [ExecuteInEditMode()]
    /// <summary>
    /// 多语言辅助类，该类用于处理字体适非正常内容在规定区域中的情况
    /// </summary>
    public class MultiLanguageHelper : MonoBehaviour
    {
        /// <summary>
        /// The ID looked up in MultiLanguageManager, and the last fallback text when neither a
        /// translation nor Chinese content exists.
        /// </summary>
        public string MultiLanguageKey;
        [TextArea(3, 3)]
        /// <summary>
        /// 简体中文,当处于编辑模式时，该字段值不能为空
        /// </summary>
        public string SimplifiedChineseContent;

        /// <summary>
        /// 当内容长度超过设置区域时，自动缩小区域
        /// </summary>
        public bool IsAutoReduceFontSize = false;

        Text content;

        public event Action OnSetContentEvent;


        /// <summary>
        /// In the editor outside play mode the key is only stored; the displayed text is not
        /// refreshed.
        /// </summary>
        public void UpdateLanguageKey(string languageKey)
        {
            MultiLanguageKey = languageKey;
            if (!IsEditorNotPlaying())
            {
                RefreshContent();
            }
        }

        private void Awake()
        {
            content = this.gameObject.GetComponent<Text>();

            if (content == null)
            {
                Debug.LogError("this gameobject: " + gameObject.name + "dont have Text Compomnent but have " + GetType(), this);
            }

            if (IsEditorNotPlaying())
            {
                if (string.IsNullOrEmpty(MultiLanguageKey))
                {
                    MultiLanguageKey = content.text;
                }

                if (string.IsNullOrEmpty(SimplifiedChineseContent))
                {
                    SimplifiedChineseContent = content.text;
                }
            
            }
            else
            {
                MultiLanguageManager.Instance.OnLanguageChanged += OnLanguageTypeChange;
                RefreshContent();
            }
        }

        private void OnDestroy()
        {
            Destroy();
        }

        /// <summary>
        /// Named Destroy, not OnDestroy, and called from OnDestroy when Unity destroys the component.
        /// </summary>
        private void Destroy()
        {
            // Uses the same condition as the subscription in Awake, so only runtime instances
            // unsubscribe.
            if (!IsEditorNotPlaying())
            {
                MultiLanguageManager.Instance.OnLanguageChanged -= OnLanguageTypeChange;
            }
        }

       
        bool IsEditorNotPlaying()
        {
            return Application.isEditor && !Application.isPlaying;
        }

        private void OnLanguageTypeChange(object sender, EventArgs e)
        {
            RefreshContent();
        }

        private void RefreshContent()
        {
            // A missing key logs a warning and shows SimplifiedChineseContent if it is set,
            // otherwise the key itself.
            if (MultiLanguageManager.Instance.TryGetStringByID(MultiLanguageKey, out string value))
            {

                SetContent(value);

            }
            else
            {
                UnityEngine.Debug.LogWarning("This languageKey is not exist in dictionary:" + MultiLanguageKey, this);
                if (!string.IsNullOrEmpty(SimplifiedChineseContent))
                {
                    SetContent(SimplifiedChineseContent);
                }
                else
                {
                    SetContent(MultiLanguageKey);
                }
            }
        }

        private void SetContent(string text)
        {
            if (this.content == null) return;

            // An empty or null text falls back to SimplifiedChineseContent.
            if (!string.IsNullOrEmpty(text))
            {
                this.content.text = text;
            }
            else
            {
                this.content.text = SimplifiedChineseContent;
            }

            if (IsAutoReduceFontSize)
            {
                // Shrinks the font by at most two points per call, rechecking the width after the
                // first step. For example, size 14 with a preferred width of 210 in a 200-wide
                // rect drops to 13. If the text is still wider than the rect, it drops to 12.
                if (content.preferredWidth > this.content.rectTransform.rect.width)
                {
                    content.fontSize -= 1;
                    if (content.preferredWidth > this.content.rectTransform.rect.width)
                        content.fontSize -= 1;
                }
            }

            OnSetContentEvent?.Invoke();
        }
    }
}
