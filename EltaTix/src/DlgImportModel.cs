using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// The progress dialog of a 3D model import: a message, a progress bar and a cancel button.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgimportmodel.ab")]
    public class DlgImportModel : DlgBase
    {
        private Text _txtMessage = null;
        private Slider _sliderProgress = null;
        private Button _btnCancel = null;
        private UnityAction _onCancel = null;

        protected override void OnEnter()
        {
            base.OnEnter();
            _txtMessage = transform.FindDeepChildComponent<Text>("Message");
            _sliderProgress = transform.FindDeepChildComponent<Slider>("Progress");
            _btnCancel = transform.FindDeepChildComponent<Button>("BtnCancel");
            if (_btnCancel)
            {
                _btnCancel.onClick.AddListener(OnBtnCancelClick);
            }
        }

        /// <summary>
        /// Opens the dialog (or reuses the open one) with the message and an empty bar.
        /// </summary>
        public static void OpenModel(string message, UnityAction onCancel)
        {
            DlgImportModel dlg = UIManager.Instance.GetExistDlg<DlgImportModel>() ?? UIManager.Instance.Open<DlgImportModel>();
            if (dlg == null)
            {
                return;
            }
            dlg._onCancel = onCancel;
            if (dlg._txtMessage)
            {
                dlg._txtMessage.text = message;
            }
            dlg.SetProgress(0);
        }

        /// <summary>
        /// Progress from 0 to 1; nothing happens while the dialog is closed.
        /// </summary>
        public static void UpdateProgress(float progress)
        {
            DlgImportModel dlg = UIManager.Instance.GetExistDlg<DlgImportModel>();
            if (dlg != null)
            {
                dlg.SetProgress(progress);
            }
        }

        public static void ClearModel()
        {
            if (UIManager.Instance.GetExistDlg<DlgImportModel>() != null)
            {
                UIManager.Instance.Close<DlgImportModel>();
            }
        }

        private void SetProgress(float progress)
        {
            if (_sliderProgress)
            {
                _sliderProgress.value = Mathf.Clamp01(progress);
            }
        }

        private void OnBtnCancelClick()
        {
            if (_onCancel != null)
            {
                _onCancel();
            }
            ClearModel();
        }
    }
}
