using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Drop-down of the image button: insert an image, or pick a photo wall
    /// (DlgSelectPhotoWall); onCreatePhotoWallFinishEvent runs once the wall is on the page.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgmoreimage.ab")]
    public class DlgMoreImage : DlgBase
    {
        public UnityAction onInsertImageClickEvent;
        public UnityAction onCreatePhotoWallFinishEvent;

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            transform.FindDeepChildComponent<Button>("BtnInsertImage", true).onClick.AddListener(OnInsertImage);
            transform.FindDeepChildComponent<Button>("BtnPhotoWall", true).onClick.AddListener(OnPhotoWall);
        }

        /// <summary>
        /// Puts the drop-down under the button.
        /// </summary>
        public void SetPosByRect(RectTransform rect)
        {
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            transform.position = corners[0];
        }

        private void OnInsertImage()
        {
            UnityAction action = onInsertImageClickEvent;
            CloseSelf();
            action?.Invoke();
        }

        private void OnPhotoWall()
        {
            UnityAction action = onCreatePhotoWallFinishEvent;
            CloseSelf();
            DlgSelectPhotoWall dlg = UIManager.Instance.Open<DlgSelectPhotoWall>();
            if (dlg != null)
            {
                dlg.onBtnImageWallBarClickEvent = action;
            }
        }
    }
}
