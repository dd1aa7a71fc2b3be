using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格分割线；RowId、ColumnId 从1开始。鼠标进出与拖动时回调
    /// </summary>
    public class MonPartingLine : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler
    {
        private RectTransform _rectTransform;
        private Image _img;

        public ItemFormComp CurrentItemForm { get; set; }
        public PartingLineType PartingLineType { get; set; }
        public int RowId { get; set; }
        public int ColumnId { get; set; }

        public Action<GameObject, PartingLineType> onEnterAction;
        public Action<GameObject, PartingLineType> onExitAction;
        public Action<GameObject, PartingLineType> onBeginDragAction;
        public Action<GameObject, PartingLineType> onEndDragAction;

        public RectTransform mRectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
                    _rectTransform.anchorMin = new Vector2(0, 1);
                    _rectTransform.anchorMax = new Vector2(0, 1);
                    _rectTransform.pivot = Vector2.zero;
                }
                return _rectTransform;
            }
        }

        public Image Img
        {
            get
            {
                if (_img == null)
                {
                    _img = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                }
                return _img;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onEnterAction != null)
            {
                onEnterAction(gameObject, PartingLineType);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onExitAction != null)
            {
                onExitAction(gameObject, PartingLineType);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDragAction != null)
            {
                onBeginDragAction(gameObject, PartingLineType);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDragAction != null)
            {
                onEndDragAction(gameObject, PartingLineType);
            }
        }
    }
}
