/*
 * Resizes a UI panel when this handle is dragged. The drag start records the panel's offsets and
 * the pointer position, and each drag step rebuilds the panel size from them. Dragging right
 * widens the panel and dragging down makes it taller, down to a floor of 284 by 74. While dragging
 * down, a scrolled Content child is moved back toward zero. A flag marks the cursor as changed:
 * pointer enter and dragging set it, and exit and drag end clear it.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using LordeMex;
using SylaTec;

namespace EltaTix
{
    public class ScaleGeometryPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform uiPanel = null;
        private Vector2 _originOffsetMax = Vector2.zero;
        private Vector2 _originOffsetMin = Vector2.zero;
        private float _dragBeginPosX = 0;
        private float _dragBeginPosY = 0;
        private bool _isChangeCursor = false;  //判断鼠标类型是否改变过
        RectTransform contentRect = null;

        const int panelMinHeight = 74;
        const int panelMinWidth = 284;

        void Start()
        {
            contentRect = uiPanel.FindDeepChildComponent<RectTransform>("Content");
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _originOffsetMax = uiPanel.offsetMax;
            _originOffsetMin = uiPanel.offsetMin;
            _dragBeginPosX = eventData.position.x;
            _dragBeginPosY = eventData.position.y;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The new size is offsetMax minus offsetMin plus (dx, -dy); for example, 300 by 100
            // dragged 20 right and 30 down gives 320 by 130.
            float xOffset = eventData.position.x - _dragBeginPosX;
            Vector2 pos1 = this._originOffsetMax + new Vector2(xOffset, 0);

            float yOffset = -(eventData.position.y - _dragBeginPosY);
            Vector2 pos2 = this._originOffsetMin + new Vector2(0, -yOffset);

            Vector2 delta = pos1 - pos2;
            // Clamp with the value as its own maximum only raises it to the floor, so a width of
            // 250 becomes 284.
            delta.x = Mathf.Clamp(delta.x, panelMinWidth, delta.x);
            delta.y = Mathf.Clamp(delta.y, panelMinHeight, delta.y);

            uiPanel.sizeDelta = delta;

            //1.改变鼠标指针
            if (!_isChangeCursor)
            {
                changeCursor();
            }

            //2.Content自动下滑\free滑动
            if(contentRect.anchoredPosition.y > 0 && yOffset > 0)
            {
                contentRect.anchoredPosition += new Vector2(0, eventData.delta.y);
            }
            if (contentRect.anchoredPosition.y < 0)
            {
                contentRect.anchoredPosition = Vector2.zero;
            }

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            this.RecoverMouseCursorToNormal();
        }

        public void OnPointerEnter(PointerEventData pointData)
        {
            this.changeCursor();
        }

        public void OnPointerExit(PointerEventData pointData)
        {
            this.RecoverMouseCursorToNormal();
        }

        /// <summary>
        /// 鼠标指针样式--标记为已改变
        /// </summary>
        private void changeCursor()
        {
            if (_isChangeCursor) return;
            _isChangeCursor = true;
        }

        /// <summary>
        /// 鼠标指针样式--恢复 
        /// </summary>
        private void RecoverMouseCursorToNormal()
        {
            if (!_isChangeCursor) return;
            _isChangeCursor = false;
        }
    }
}
