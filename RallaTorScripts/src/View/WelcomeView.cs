/*
 * Binds the welcome screen's login, register and visitor buttons by path when Start runs, and
 * exposes them as read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RallaTor.Scripts.View
{
    /// <summary>
    /// 欢迎界面（界面元素绑定）
    /// </summary>
    public class WelcomeView : MonoBehaviour
    {

        private Button _btnLogin;
        private Button _btnRegister;
        private Button _btnVisitor;

        public Button BtnLogIn => _btnLogin;
        public Button BtnRegister => _btnRegister;
        public Button BtnVisitor => _btnVisitor;

        /// <summary>
        /// Binding runs in Start, so these properties stay null until this object's Start has been
        /// called.
        /// </summary>
        private void Start()
        {
            Debug.Log("加载登录窗口的欢迎页面成功...");
            RegisterButtonComponent(gameObject);
        }

        /// <summary>
        /// 注册按键组件
        /// </summary>
        /// <param name="gameObject">欢迎界面的根对象</param>
        private void RegisterButtonComponent(GameObject gameObject)
        {
            // The path lookups are relative to the object passed in, which Start gives as this
            // component's own GameObject.
            _btnLogin = gameObject.transform.Find("Panel/ButtonGroup/BtnLogin").GetComponent<Button>();
            _btnRegister = gameObject.transform.Find("Panel/ButtonGroup/BtnRegister").GetComponent<Button>();
            var btnVisitor = gameObject.transform.Find("Panel/BtnVisitor");
            // The visitor button is optional: if Panel/BtnVisitor is absent, BtnVisitor stays
            // null, so callers need to check it before use.
            if (btnVisitor)
            {
                _btnVisitor = btnVisitor.GetComponent<Button>();
            }
        }
    }
}
