using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.WordCloud;
using SylaTec;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 文字云格式菜单条: its text edit panel holds the selected word cloud's words, one a line; the
    /// edited lines become the cloud's words.
    /// </summary>
    internal sealed class WordCloudMenuBar : ItemFormatMenuBar
    {
        private InputField _inputText;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _inputText = transform.FindDeepChildComponent<InputField>("TextInput", true);
            _inputText.onEndEdit.AddListener(OnTextEndEdit);
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            ItemWordCloud cloud = Selected();
            if (cloud != null)
            {
                _inputText.text = string.Join("\n", cloud.ItemData.Texts.Select(t => t.text).ToArray());
                _inputText.transform.parent.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Waits one frame for the bar to be initialised, then shows its text edit panel.
        /// </summary>
        public IEnumerator WaitShowEditTextPanel()
        {
            yield return null;
            var panel = transform.FindDeepChild("EditTextPanel", true);
            if (panel != null)
            {
                panel.gameObject.SetActive(true);
            }
        }

        private ItemWordCloud Selected()
        {
            List<BaseInstance> items = Container.Resolve<ItemSelection>().GetSelectedItems();
            return items != null && items.Count == 1 ? items[0] as ItemWordCloud : null;
        }

        /// <summary>
        /// Each non-empty line is a word, of the size the cloud's first word had; the cloud's radius
        /// is measured again for them.
        /// </summary>
        private void OnTextEndEdit(string text)
        {
            ItemWordCloud cloud = Selected();
            string[] lines = text.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
            if (cloud == null || lines.Length == 0)
            {
                return;
            }
            List<WordCloudText> texts = cloud.ItemData.Texts;
            float size = texts.Count > 0 ? texts[0].size : Text3DSetting.FontSize;
            texts.Clear();
            foreach (string line in lines)
            {
                texts.Add(new WordCloudText() { text = line, size = size });
            }
            WordCloudUtility.CalcWordCloudRadius(cloud);
            cloud.UpdateWordCloud();
        }
    }
}
