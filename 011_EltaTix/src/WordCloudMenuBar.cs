using System.Collections;

namespace EltaTix
{
    /// <summary>
    /// 文字云格式菜单条
    /// </summary>
    internal sealed class WordCloudMenuBar : MenuBarBase
    {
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
    }
}
