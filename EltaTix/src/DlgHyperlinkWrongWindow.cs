using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// Tells that a hyperlink could not be followed; its button closes it.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlghyperlinkwrongwindow.ab")]
    public class DlgHyperlinkWrongWindow : DlgBase
    {
        private Text _txtContent = null;

        protected override void OnEnter()
        {
            base.OnEnter();
            _txtContent = transform.FindDeepChildComponent<Text>("Content");
            Button btnOk = transform.FindDeepChildComponent<Button>("BtnOk");
            if (btnOk)
            {
                btnOk.onClick.AddListener(() => UIManager.Instance.Close<DlgHyperlinkWrongWindow>());
            }
        }

        public void setText(string text)
        {
            if (_txtContent)
            {
                _txtContent.text = text;
            }
        }
    }
}
