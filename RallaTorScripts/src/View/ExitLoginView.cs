/*
 * Holds the logged-in, exit-confirmation and login-or-register panels of a view, with their
 * buttons and user icon, and exposes them for other code to wire up. Start looks up every child by
 * a fixed path and then moves the object to sibling index 1, so the properties stay null until
 * Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    public class ExitLoginView : MonoBehaviour
    {
        private GameObject _alreadyLoginPanel;
        private GameObject _exitPopupPanel;
        private GameObject _loginOrRegisterPanel;
        private Button _btnShowExitPanel;
        private Button _btnExitLogin;
        private Button _btnLogin;
        private Button _btnRegister;
        private RawImage _userIcon;

        public GameObject AlreadyLoginPanel => _alreadyLoginPanel;
        public GameObject ExitPopupPanel => _exitPopupPanel;
        public GameObject LoginOrRegisterPanel => _loginOrRegisterPanel;
        public Button BtnShowExitPanel => _btnShowExitPanel;
        public Button BtnExitLogin => _btnExitLogin;
        public Button BtnLogin => _btnLogin;
        public Button BtnRegister => _btnRegister;
        public RawImage UserIcon { get => _userIcon; set => _userIcon = value; }

        // Start is called before the first frame update
        void Start()
        {
            Debug.Log("加载退出登录界面成功...");

            RegisterUIComponent(gameObject);
            // UI siblings draw in order, with later ones over earlier ones, and index 1 places
            // this object right after the first sibling.
            gameObject.transform.SetSiblingIndex(1);     //置顶显示，做遮挡效果
        }

        private void RegisterUIComponent(GameObject gameObject)
        {
            // Each path must exist, because Find returns null for a missing child and the
            // following .gameObject or GetComponent call then throws.
            _alreadyLoginPanel = gameObject.transform.Find("AlreadyLoginPanel").gameObject;
            _exitPopupPanel = gameObject.transform.Find("ExitPopupPanel").gameObject;
            _loginOrRegisterPanel = gameObject.transform.Find("LoginOrRegisterPanel").gameObject;
            _btnShowExitPanel = gameObject.transform.Find("AlreadyLoginPanel/Button").GetComponent<Button>();
            _btnExitLogin = gameObject.transform.Find("ExitPopupPanel/BtnExitLogin").GetComponent<Button>();
            _btnLogin = gameObject.transform.Find("LoginOrRegisterPanel/BtnLogin").GetComponent<Button>();
            _btnRegister = gameObject.transform.Find("LoginOrRegisterPanel/BtnRegister").GetComponent<Button>();
            // This is the same object as the show-exit button, so the icon image and the clickable
            // button are one element.
            _userIcon = gameObject.transform.Find("AlreadyLoginPanel/Button").GetComponent<RawImage>();
        }
    }
}
