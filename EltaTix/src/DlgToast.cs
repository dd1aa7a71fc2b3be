using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 轻提示：显示一行文字，数秒后自动关闭
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgtoast.ab")]
    public class DlgToast : DlgBase
    {
        private const float ShowSeconds = 2f;

        private Text _txtContent;
        private Coroutine _closeRoutine;

        protected override void OnEnter()
        {
            base.OnEnter();
            _txtContent = transform.FindDeepChildComponent<Text>("Content");
        }

        /// <summary>
        /// A toast already shown takes the new text and starts its time again.
        /// </summary>
        public static void ShowToast(string content)
        {
            DlgToast dlg = UIManager.Instance.Open<DlgToast>();
            if (dlg != null)
            {
                dlg.Show(content);
            }
        }

        private void Show(string content)
        {
            if (_txtContent != null)
            {
                _txtContent.text = content;
            }
            if (_closeRoutine != null)
            {
                StopCoroutine(_closeRoutine);
            }
            _closeRoutine = StartCoroutine(CloseLater());
        }

        private IEnumerator CloseLater()
        {
            yield return new WaitForSecondsRealtime(ShowSeconds);
            CloseSelf();
        }
    }
}
