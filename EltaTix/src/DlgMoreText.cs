using PriviZo.FlyingText3D;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// The "more text" menu under the insert-text button: inserts a horizontal or a vertical text
    /// box and closes.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgmoretext.ab")]
    class DlgMoreText : DlgBase, IModal
    {
        RectTransform _containerRT;

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            _containerRT = transform.FindDeepChildComponent<RectTransform>("container");
            _containerRT.FindDeepChildComponent<Button>("items/BtnHorizontalText").onClick.AddListener(() => OnCreateText(TextDirection.Horizontal));
            _containerRT.FindDeepChildComponent<Button>("items/BtnVerticalText").onClick.AddListener(() => OnCreateText(TextDirection.Vertical));
            RegisterModal();
        }

        protected override void OnExit()
        {
            base.OnExit();
            UnregisterModal();
        }

        private void OnCreateText(TextDirection direction)
        {
            Text3DUtility.CreateTextByDirection(direction);
            CloseSelf();
        }

        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }

        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }

        public void SetAnchorPosition(Vector2 anchorPosition)
        {
            // Only valid after OnEnter, since _containerRT is assigned there.
            _containerRT.anchoredPosition = anchorPosition;
        }
    }
}
