/*
 * Unity component showing one page thumbnail: Awake finds the child parts and wires the toggle,
 * SetData stores a zero-based page index, shows it one-based and snapshots that page of the
 * current file, and SetThumb sets the texture separately. Checking the toggle hides the icon frame
 * and raises onCheckToggle with this item.
 */
using PriviZo.PPTPage;
using UnityEngine;
using UnityEngine.UI;
using GalroRo;
using SylaTec;

namespace EltaTix
{
    internal class PageThumbnailItem : MonoBehaviour
    {
        public class ToggleCheckEvent : UnityEngine.Events.UnityEvent<PageThumbnailItem>
        {

        }
        private Transform _iconFrame = null;
        private RawImage _imgThumb = null;
        private Text _txtIndex = null;
        /// <summary>
        /// -1 marks no page assigned; OnDisable resets to it so SetData after re-enabling refreshes
        /// even for the same index.
        /// </summary>
        private int _itemIndex = -1;
        private Toggle _toggle;

        public int Index { get { return _itemIndex; } }

        private ToggleCheckEvent _onCheckToggle = new ToggleCheckEvent();

        public ToggleCheckEvent onCheckToggle
        {
            get { return _onCheckToggle; }
            set { _onCheckToggle = value; }
        }

        void Awake()
        {
            _iconFrame = transform.Find("Icon");
            _imgThumb = transform.Find("Thumb").GetComponent<RawImage>();
            _txtIndex = transform.Find("IndexBg/Index").GetComponent<Text>();
            _toggle = GetComponentInChildren<Toggle>();
            _toggle?.onValueChanged.AddListener(OnToggleValueChange);
        }

        private void OnDisable()
        {
            _imgThumb.texture = null;
            this._itemIndex = -1;
        }

        public void SetData(int index)
        {
            // A repeated index skips the refresh, so the page isn't snapshotted again.
            if (_itemIndex == index)
            {
                return;
            }
            _itemIndex = index;
            // Example: index 0 displays "1".
            _txtIndex.text = (index + 1).ToString();
            RefreshThumb();
        }

        private void RefreshThumb()
        {
            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, _itemIndex);
            // When no page is returned for the index, the current thumbnail stays unchanged.
            if (page != null)
            {
                SnapshotHelper.SnapshotPageImmediately(page);
            }
        }

        public void SetThumb(Texture texture)
        {
            _imgThumb.texture = texture;
        }

        public void Toggle(bool isOn)
        {
            _toggle.isOn = isOn;
        }

        private void OnToggleValueChange(bool value)
        {
            // The frame shows only while unchecked; unchecking raises no event.
            _iconFrame?.gameObject.SetActive(!value);
            if (value)
            {
                _onCheckToggle?.Invoke(this);
            }
        }
    }
}
