using System;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 提示框：标题、内容和左中右三个按钮；按钮或关闭按钮点击后先执行回调，再关闭提示框
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgalertbox.ab")]
    public class DlgAlertBox : DlgBase, IModal
    {
        public enum AlertType
        {
            Yes,
            YesNoCancel,
        }

        public enum ButtonType
        {
            Left,
            Center,
            Right,
        }

        public class CustomParam
        {
            public ButtonType[] buttonArr;
            public string[] buttonTextArr;
            public Action[] buttonClickActionArr;
            public float buttonSpacing;
            public string titleText;
            public string centerText;
            public Action OnCloseButtonClickAction;
        }

        private Text _txtTitle;
        private Text _txtContent;
        private Button _btnClose;
        private Button[] _buttons;

        protected override void OnEnter()
        {
            base.OnEnter();
            RegisterModal();
            _txtTitle = transform.FindDeepChildComponent<Text>("Title");
            _txtContent = transform.FindDeepChildComponent<Text>("Content");
            _btnClose = transform.FindDeepChildComponent<Button>("BtnClose");
            _buttons = new[]
            {
                transform.FindDeepChildComponent<Button>("BtnLeft"),
                transform.FindDeepChildComponent<Button>("BtnCenter"),
                transform.FindDeepChildComponent<Button>("BtnRight"),
            };
        }

        protected override void OnExit()
        {
            base.OnExit();
            UnregisterModal();
        }

        /// <summary>
        /// Yes shows the centre button for onYes; YesNoCancel shows left, centre and right for
        /// onYes, onNo and onCancel. The labels stay as the view has them.
        /// </summary>
        public static DlgAlertBox Show(AlertType type, string title, string content, Action onYes, Action onNo = null, Action onCancel = null)
        {
            CustomParam param = new CustomParam
            {
                titleText = title,
                centerText = content,
            };
            if (type == AlertType.Yes)
            {
                param.buttonArr = new[] { ButtonType.Center };
                param.buttonClickActionArr = new[] { onYes };
                param.OnCloseButtonClickAction = onYes;
            }
            else
            {
                param.buttonArr = new[] { ButtonType.Left, ButtonType.Center, ButtonType.Right };
                param.buttonClickActionArr = new[] { onYes, onNo, onCancel };
                param.OnCloseButtonClickAction = onCancel;
            }
            return CustomShow(param);
        }

        public static DlgAlertBox CustomShow(CustomParam param)
        {
            DlgAlertBox dlg = UIManager.Instance.Open<DlgAlertBox>();
            if (dlg != null)
            {
                dlg.SetParam(param);
            }
            return dlg;
        }

        private void SetParam(CustomParam param)
        {
            SetText(_txtTitle, param.titleText);
            SetText(_txtContent, param.centerText);
            for (int i = 0; i < _buttons.Length; i++)
            {
                if (_buttons[i] != null)
                {
                    _buttons[i].onClick.RemoveAllListeners();
                    _buttons[i].gameObject.SetActive(false);
                }
            }
            for (int i = 0; param.buttonArr != null && i < param.buttonArr.Length; i++)
            {
                Button button = _buttons[(int)param.buttonArr[i]];
                if (button == null)
                {
                    continue;
                }
                button.gameObject.SetActive(true);
                if (param.buttonTextArr != null && i < param.buttonTextArr.Length)
                {
                    SetText(button.GetComponentInChildren<Text>(), param.buttonTextArr[i]);
                }
                Action action = param.buttonClickActionArr != null && i < param.buttonClickActionArr.Length ? param.buttonClickActionArr[i] : null;
                button.onClick.AddListener(() => OnButtonClick(action));
            }
            HorizontalOrVerticalLayoutGroup layout = _buttons[(int)ButtonType.Center] != null ? _buttons[(int)ButtonType.Center].transform.parent.GetComponent<HorizontalOrVerticalLayoutGroup>() : null;
            if (layout != null)
            {
                layout.spacing = param.buttonSpacing;
            }
            if (_btnClose != null)
            {
                _btnClose.onClick.RemoveAllListeners();
                _btnClose.onClick.AddListener(() => OnButtonClick(param.OnCloseButtonClickAction));
            }
        }

        private void OnButtonClick(Action action)
        {
            if (action != null)
            {
                action();
            }
            CloseSelf();
        }

        private static void SetText(Text text, string value)
        {
            if (text != null && value != null)
            {
                text.text = value;
            }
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
