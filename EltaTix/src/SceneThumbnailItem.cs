/*
 * Carousel thumbnail tile: SetData loads the icon asynchronously behind the Bg placeholder and
 * shows the page number, while pointer enter and exit switch frames. A hover flag keeps SetData
 * from replacing the hover frame until the pointer leaves.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Carousel thumbnail. Hover and selection share the highlighted frame.
    /// </summary>
    public sealed class SceneThumbnailItem : SelectedLoopItem<SceneThumbnailData>, IPointerEnterHandler,
        IPointerExitHandler
    {
        private GameObject _bg;
        private RawImage _icon;
        private Text _index;
        private GameObject _whiteFrame;
        private GameObject _yellowFrame;
        /// <summary>
        /// Set on enter and cleared on exit; while it is true, SetData leaves the frames unchanged.
        /// </summary>
        private bool _pointIn;

        protected void Awake()
        {
            _icon = transform.FindComponent<RawImage>("Thumb");
            _index = transform.FindComponent<Text>("IndexBg/Index");
            _bg = transform.Find("Bg").gameObject;
            _whiteFrame = transform.Find("Icon").gameObject;
            _yellowFrame = transform.Find("Checkmark").gameObject;
        }

        public override void SetData(SceneThumbnailData data)
        {
            if (data == null)
                return;
            base.SetData(data);
            _bg.SetActive(true);
            ScenePreviewDataManager.Instance.AsycGetTexture(data.Icon, texture =>
            {
                // Drops a late callback if the tile was rebound to different data while the
                // texture loaded.
                if (GetData() != data) return;
                _bg.SetActive(false);
                _icon.texture = texture;
            });
            // The page number is shown one-based.
            _index.text = (data.Index + 1).ToString();
            // Selection is not drawn while hovered, so the hover highlight stays visible.
            if (!_pointIn) Selected(data.Selected);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Selected(true);
            _pointIn = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving hover restores the frame that matches the current selection.
            Selected(GetData().Selected);
            _pointIn = false;
        }

        /// <summary>
        /// Exactly one frame is active: white when unselected, yellow when selected.
        /// </summary>
        private void Selected(bool selected)
        {
            _whiteFrame.SetActive(!selected);
            _yellowFrame.SetActive(selected);
        }
    }
}
