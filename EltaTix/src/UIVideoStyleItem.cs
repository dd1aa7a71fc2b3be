using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// One video style tile: hovering previews the style on the video, leaving cancels the
    /// preview, a click chooses it. The chosen tile shows its "Select" mark.
    /// </summary>
    internal sealed class UIVideoStyleItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityAction<int> onPreview;
        public UnityAction<int> onCancelPreview;
        public UnityAction<int> OnChoose;

        public int StyleID { get; set; }

        private Button _button;
        private Transform _selectTran;
        private bool _isChoosed;

        public bool IsChoosedItem
        {
            get { return _isChoosed; }
            set
            {
                _isChoosed = value;
                if (_selectTran != null)
                {
                    _selectTran.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Binds the tile's button and mark; called once after the tile is cloned.
        /// </summary>
        public void Init()
        {
            _button = GetComponent<Button>();
            if (_button != null)
            {
                _button.onClick.AddListener(OnClick);
            }
            _selectTran = transform.Find("Select");
            IsChoosedItem = false;
        }

        public void Interactable(bool interactable)
        {
            if (_button != null)
            {
                _button.interactable = interactable;
            }
        }

        private bool IsInteractable
        {
            get { return _button == null || _button.interactable; }
        }

        private void OnClick()
        {
            if (OnChoose != null)
            {
                OnChoose(StyleID);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (IsInteractable && onPreview != null)
            {
                onPreview(StyleID);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (IsInteractable && onCancelPreview != null)
            {
                onCancelPreview(StyleID);
            }
        }
    }
}
