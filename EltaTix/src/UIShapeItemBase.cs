/*
 * Base for shape list items. Init stores the data, wires the child button's click and attaches a
 * hover tip. Hovering raises onPreview, and leaving raises onCancelPreview only while a preview is
 * active. A click first ends any active preview, then raises OnClick with the data. Selection is
 * shown through the button's pressed sprite or pressed color, depending on its transition mode,
 * and subclasses may override this.
 */
using PriviZo.ShapeComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    class UIShapeItemBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public NSVGImporter.Data.ShapeItemDataBase itemData;

        //点击事件
        public class ClickItemEvent : UnityEngine.Events.UnityEvent<NSVGImporter.Data.ShapeItemDataBase> { };
        private ClickItemEvent _onClick = new ClickItemEvent();

        private UnityEngine.Events.UnityAction<NSVGImporter.Data.ShapeItemDataBase> _onPreview;
        private UnityEngine.Events.UnityAction<NSVGImporter.Data.ShapeItemDataBase> _onCancelPreview;
        public Button _btn;
        public Image ShapeImage;
        private RectTransform _curRectTrans;
        protected bool _isPreview = false;
        protected bool _isMarked = false;

        /// <summary>
        /// These are plain delegates, not events: assigning one replaces the previous handler, and
        /// null means no preview call.
        /// </summary>
        public UnityEngine.Events.UnityAction<NSVGImporter.Data.ShapeItemDataBase> onPreview { get => _onPreview; set => _onPreview = value; }
        public UnityEngine.Events.UnityAction<NSVGImporter.Data.ShapeItemDataBase> onCancelPreview { get => _onCancelPreview; set => _onCancelPreview = value; }
        public ClickItemEvent OnClick { get => _onClick; set => _onClick = value; }

        /// <summary>
        /// 元素初始化
        /// </summary>
        /// <param name="data"></param>
        public virtual void Init(NSVGImporter.Data.ShapeItemDataBase data)
        {
            itemData = data;
            _btn = this.GetComponentInChildren<Button>();
            if (_btn != null)
            {
                _btn.onClick.AddListener(OnClickItem);
            }
            this.transform.localScale = Vector3.one;

            _curRectTrans = this.GetComponent<RectTransform>();
            _isPreview = false;
            // The tip text is the language key when one is set, otherwise the description, so
            // itemData must not be null here.
            MouseHoverTip.AddMouseHoverTip(this.gameObject, !string.IsNullOrEmpty(itemData.languagekey) ? itemData.languagekey : itemData.description, anchor: TextAnchor.MiddleLeft);

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_isPreview)
            {
                if (_onCancelPreview != null)
                {
                    _onCancelPreview.Invoke(itemData);
                }
            }
            // Cleared in every case, so an exit that follows no enter raises nothing.
            _isPreview = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isPreview = true;
            if (_onPreview != null)
            {
                _onPreview.Invoke(itemData);
            }
        }

        private void OnClickItem()
        {
            if (itemData != null)
            {
                // Ending the preview first means listeners get onCancelPreview before OnClick, and
                // the later pointer exit raises no second cancel.
                if (_isPreview)
                {
                    if (_onCancelPreview != null)
                    {
                        _onCancelPreview.Invoke(itemData);
                    }
                    _isPreview = false;
                }

                OnClick.Invoke(itemData);
            }
        }

        public virtual void MarkItemSelected()
        {
            _isMarked = true;
            // Any transition other than SpriteSwap falls back to tinting the image with the
            // pressed color, so ColorTint and Animation buttons both end up tinted.
            if (_btn.transition == Selectable.Transition.SpriteSwap)
            {
                _btn.image.overrideSprite = _btn.spriteState.pressedSprite;
            }
            else
            {
                _btn.image.color = _btn.colors.pressedColor;
            }
        }

        public virtual void SetItemNormal()
        {
            // Only a marked item is restored; setting overrideSprite to null shows the image's own
            // sprite again.
            if (!_isMarked)
                return;
            if (_btn.transition == Selectable.Transition.SpriteSwap)
            {
                _btn.image.overrideSprite = null;
            }
            else
            {
                _btn.image.color = _btn.colors.normalColor;
            }
        }
    }
}
