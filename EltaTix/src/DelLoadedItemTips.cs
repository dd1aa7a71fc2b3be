/*
 * Shows a dialog that asks the user to confirm a delete or to retry a load. Register stores the
 * caller's data and delete-all flag and shows the dialog. OK passes that data, the toggle state
 * and the flag to Callback, while Retry passes only the data to RetryLoadCallback, and both
 * buttons then hide the dialog. OnEnter wires the buttons.
 */
using ND3DPPTCommon;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "DelLoadedItemTips.prefab")]
    public class DelLoadedItemTips : DlgBase
    {
        [TransformBind("RetryBtn")] private Button _retryBtn;
        [TransformBind("OkBtn")] private Button _okBtn;

        [TransformBind("Toggle")] private Toggle _tog;
        public object[] CallData;
        /// <summary>
        /// Holds the flag from the most recent Register call.
        /// </summary>
        private bool _isDelAll = false;
        public UnityAction<object[], bool, bool> Callback;
        public UnityAction<object[]> RetryLoadCallback;
        [HideInInspector]public RectTransform Rect;
        protected override void OnEnter()
        {
            base.OnEnter();
            this.AutoSetField(transform);
            IsAutoClose = true;
            Rect = transform.GetComponent<RectTransform>();
            _retryBtn.onClick.AddListener(RetryLoadingFunc);
            _okBtn.onClick.AddListener(
                () =>
                {
                    // Arguments are, in order, the stored data, whether the toggle is checked, and
                    // the delete-all flag.
                    Callback?.Invoke(CallData,_tog.isOn,_isDelAll);
                    gameObject.SetActive(false);
                });

        }

        public void Register(object[] callData, bool isDelAll)
        {
            _isDelAll = isDelAll;
            CallData = callData;
            gameObject.SetActive(true);
        }
        
        private void RetryLoadingFunc()
        {
            // Receives the same stored data that OK would pass.
            RetryLoadCallback?.Invoke(CallData);
            gameObject.SetActive(false);
        }
        protected override void OnExit()
        {
            base.OnExit();
        }
    }
}
