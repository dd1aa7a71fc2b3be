/*
 * Dialog form of the delete confirmation, loaded from an asset bundle prefab named by UIResInfo.
 * Register stores the data and delete-all flag and shows the dialog. OK passes both back through
 * Callback before hiding it, while cancel hides it with no callback. Setup happens in OnEnter, so
 * the buttons are bound only once the dialog is entered.
 */
using PRIRAVEXCommon;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "DelItemTips.prefab")]
    public class DelItemTips : DlgBase
    {

        [TransformBind("CanceBtn")]
        private Button _CanceBtn;

        [TransformBind("OkBtn")]
        private Button _okBtn;

        public object[] CallData;

        public UnityAction<object[],bool> Callback;

        private bool _isDelAll=false;


        [HideInInspector]
        public RectTransform Rect;

        protected override void OnEnter()
        {
            base.OnEnter();
            // Binds CanceBtn and OkBtn from their child paths so the AddListener calls below find
            // them.
            this.AutoSetField(transform);
            IsAutoClose = true;
            Rect = transform.GetComponent<RectTransform>();
            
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
            CallData = callData;
            gameObject.SetActive(true);
        }

        private void ClosePanel()
        {
            gameObject.SetActive(false);
        }

        protected override void OnExit()
        {
            base.OnExit();
            
        }
    }
}
