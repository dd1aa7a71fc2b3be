/*
 * Confirmation panel for deleting items. Callers pass data and a delete-all flag to Register,
 * which shows the panel. The OK button hands that same data and flag back through Callback and
 * then hides the panel. Close and cancel hide the panel without invoking Callback.
 */
using PRIRAVEXCommon;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    public class DelItemPanel:MonoBehaviour
    {
        [TransformBind("Root/CloseBtn")]
        private Button _closeBtn;

        [TransformBind("Root/CanceBtn")]
        private Button _CanceBtn;

        [TransformBind("Root/OkBtn")]
        private Button _okBtn;

        public object[] CallData;

        public UnityAction<object[],bool> Callback;
        private bool _isDelAll=false;

        [HideInInspector]
        public RectTransform Rect;
        
        void Awake()
        {
            // Fills the TransformBind fields from their child paths; this must run before the
            // listeners below reference the buttons.
            this.AutoSetField(transform);

            Rect = gameObject.GetComponent<RectTransform>();
            _closeBtn.onClick.AddListener(ClosePanel);
            _CanceBtn.onClick.AddListener(ClosePanel);
            _okBtn.onClick.AddListener(() =>
            {
                Callback?.Invoke(CallData,_isDelAll);
                gameObject.SetActive(false);
            });
        }

        public void Register(object[] callData,bool isDelAll)
        {
            _isDelAll = isDelAll;
            // When not deleting everything, only the OK and cancel buttons are left to dismiss the
            // panel.
            if (!isDelAll)
            {
                _closeBtn.gameObject.SetActive(false);
            }

            CallData = callData;
            gameObject.SetActive(true);
        }

        private void ClosePanel()
        {
            gameObject.SetActive(false);
        }


    }
}
