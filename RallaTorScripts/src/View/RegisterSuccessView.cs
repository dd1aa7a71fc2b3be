/*
 * Start looks up the close button, its label and the body text of a registration-success view and
 * exposes them as properties. It then wires the close button to destroy the whole view object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    public class RegisterSuccessView : MonoBehaviour
    {
        private Button _btnClose;
        private Text _textBody;
        private Text _textBtnClose;
        private Transform _panel;

        public Button BtnClose => _btnClose;
        public Text TextBtnClose => _textBtnClose;
        public Text TextBody => _textBody;

        // Start is called before the first frame update
        void Start()
        {
            _panel = transform;
            _btnClose = _panel?.GetChildCompoenet<Button>("ReturnPanel/CloseBtn");
            _textBtnClose = _panel?.GetChildCompoenet<Text>("ReturnPanel/CloseBtn/TextBtnClose");
            _textBody = _panel?.GetChildCompoenet<Text>("MainPanel/TextBody");

            // 注册事件
            _btnClose?.onClick.AddListener(() =>
            {
                // This destroys the view's GameObject along with all its children.
                Destroy(gameObject);
            });
        }
    }
}
