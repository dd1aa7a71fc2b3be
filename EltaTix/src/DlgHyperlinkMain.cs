using PriviZo.Hyperlink;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// The hyperlink dialog of an item or a text range: a web address or a file to open, and the
    /// tip shown over the link. Confirm sets the link, delete removes it.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlghyperlinkmain.ab")]
    public class DlgHyperlinkMain : DlgBase
    {
        private InputField _inputUrl = null;
        private InputField _inputFile = null;
        private InputField _inputTip = null;
        private IHyperlinkInstance _item = null;
        private bool _isCharHyperlink = false;

        /// <summary>
        /// Set by the insert menu once the dialog has its item.
        /// </summary>
        public bool IsHyperLoadFinish { get; set; }

        protected override void OnEnter()
        {
            base.OnEnter();
            _inputUrl = transform.FindDeepChildComponent<InputField>("UrlInput");
            _inputFile = transform.FindDeepChildComponent<InputField>("FileInput");
            _inputTip = transform.FindDeepChildComponent<InputField>("TipInput");
            AddClick("BtnConfirm", OnBtnConfirmClick);
            AddClick("BtnDelete", OnBtnDeleteClick);
            AddClick("BtnCancel", Close);
        }

        /// <summary>
        /// The item (or text range, isCharHyperlink) whose link is edited; its present link fills
        /// the fields.
        /// </summary>
        public void SetCurrentItem(IHyperlinkInstance item, bool isCharHyperlink)
        {
            _item = item;
            _isCharHyperlink = isCharHyperlink;
            IHyperlinkData data = item != null ? item.GetHyperlinkData() : null;
            SetText(_inputUrl, data is IHyperlinkOpenURLData ? (data as IHyperlinkOpenURLData).Url : string.Empty);
            SetText(_inputFile, data is IHyperlinkOpenFileData ? (data as IHyperlinkOpenFileData).FilePath : string.Empty);
            SetText(_inputTip, data != null ? data.HyperlinkTipText : string.Empty);
        }

        private void OnBtnConfirmClick()
        {
            if (_item != null && _item.CanSetHyperlink)
            {
                string url = _inputUrl ? _inputUrl.text.Trim() : string.Empty;
                string file = _inputFile ? _inputFile.text.Trim() : string.Empty;
                string tip = _inputTip ? _inputTip.text : string.Empty;
                if (!string.IsNullOrEmpty(url))
                {
                    _item.SetHyperlinkData(new HyperlinkOpenURLData { Url = url, HyperlinkTipText = tip });
                }
                else if (!string.IsNullOrEmpty(file))
                {
                    _item.SetHyperlinkData(new HyperlinkOpenFileData { FilePath = file, HyperlinkTipText = tip });
                }
            }
            Close();
        }

        private void OnBtnDeleteClick()
        {
            if (_item != null && _item.GetHyperlinkData() != null)
            {
                _item.DeleteHyperlink();
            }
            Close();
        }

        private void Close()
        {
            UIManager.Instance.Close<DlgHyperlinkMain>();
        }

        private void AddClick(string name, UnityEngine.Events.UnityAction action)
        {
            Button button = transform.FindDeepChildComponent<Button>(name);
            if (button)
            {
                button.onClick.AddListener(action);
            }
        }

        private static void SetText(InputField input, string text)
        {
            if (input)
            {
                input.text = text ?? string.Empty;
            }
        }
    }
}
