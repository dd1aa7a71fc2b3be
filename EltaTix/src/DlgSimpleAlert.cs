using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 简单提示框：一段文字和一个确定按钮
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgsimplealert.ab")]
    public class DlgSimpleAlert : DlgBase, IModal
    {
        private Text _txtContent;

        protected override void OnEnter()
        {
            base.OnEnter();
            RegisterModal();
            _txtContent = transform.FindDeepChildComponent<Text>("Content");
            Button btnConfirm = transform.FindDeepChildComponent<Button>("BtnConfirm");
            if (btnConfirm != null)
            {
                btnConfirm.onClick.AddListener(CloseSelf);
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            UnregisterModal();
        }

        public static DlgSimpleAlert Open(string content)
        {
            DlgSimpleAlert dlg = UIManager.Instance.Open<DlgSimpleAlert>();
            if (dlg != null && dlg._txtContent != null)
            {
                dlg._txtContent.text = content;
            }
            return dlg;
        }

        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
    }
}
