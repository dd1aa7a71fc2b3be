/*
 * Confirmation panel for deleting loaded items. Register stores the caller's data and a delete-all
 * flag, then shows the panel. Confirming passes that data, the toggle state and the flag to
 * Callback and hides the panel, while close and cancel only hide it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    public class DelLoadedPanel : MonoBehaviour
    {
        [TransformBind("Root/CloseBtn")]
        private Button _closeBtn;

        [TransformBind("Root/CanceBtn")]
        private Button _CanceBtn;

        [TransformBind("Root/OkBtn")]
        private Button _okBtn;

        [TransformBind("Root/Toggle")]
        private Toggle _tog;

        private bool _isDelAll = false;
        public object[] CallData;
        public UnityAction<object[], bool, bool> Callback;

        /// <summary>
        /// 当前面板尺寸
        /// </summary>
        [HideInInspector]
        public RectTransform Rect;
        void Awake()
        {
            // Runs before the listeners are added, since those use the TransformBind fields.
            UiBind.AutoSetField(this, transform);

            Rect = gameObject.GetComponent<RectTransform>();
            _closeBtn.onClick.AddListener(ClosePanel);
            _CanceBtn.onClick.AddListener(ClosePanel);
            _okBtn.onClick.AddListener(() =>
            {
                // With no Callback set, confirming still hides the panel.
                if (Callback != null)
                {
                    Callback(CallData, _tog.isOn, _isDelAll);
                }
                gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// 注册对应方法
        /// </summary>
        public void Register(object[] callData, bool isDelAll)
        {
            CallData = callData;
            // Kept until the next Register, so confirming reports the latest flag.
            _isDelAll = isDelAll;
            gameObject.SetActive(true);
        }
        private void ClosePanel()
        {
           gameObject.SetActive(false);
        }
    }
}
