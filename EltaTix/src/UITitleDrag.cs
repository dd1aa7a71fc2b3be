/*
 * Lets the user drag a window by its title area while keeping it inside the main canvas. Awake
 * finds the canvas tagged "MainCanvas", defaults the container to this object, gives it top-left
 * anchors and centres it. OnBeginDrag arms dragging only when the raycast hit is the title object.
 * It also records the offset between the container and the pointer in canvas space. OnDrag applies
 * that offset to each pointer point and clamps the result, and OnEndDrag disarms dragging.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{

    /// <summary>
    /// 标题栏拖拽：
    /// 操作思路：原理同NDDrag
    /// </summary>
    internal class UITitleDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private RectTransform _canvasRect;            //画布
        
        [SerializeField]
        public RectTransform _container;              //拖拽容器
        [SerializeField]
        public GameObject _titleDrag;                 //提示拖拽区域

        private bool _dragFlag = false;
        private Vector2 _dragOffset = Vector2.zero;

        public UITitleDrag(RectTransform Container,GameObject TitleDrag)
        {
            if (Container != null)
            {
                _container = Container;
            }
            if (TitleDrag != null)
            {
                _titleDrag = TitleDrag;
            }

        }

        void Awake()
        {
            // Requires an object tagged "MainCanvas" that this lookup can find; without one this
            // line throws.
            _canvasRect = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<RectTransform>();

            if (_container == null)
            {
                _container = transform as RectTransform;
            }
            if (_container != null)
            {
                // Top-left anchors so that the clamping in OnDrag, which treats x from 0 to the
                // canvas width and y from 0 down to minus the canvas height, matches the anchored position.
                _container.anchorMin = new Vector2(0, 1);
                _container.anchorMax = new Vector2(0, 1);

                // Centres the window; for example, a 1920x1080 canvas gives (960, -540).
                float x = Mathf.RoundToInt(_canvasRect.rect.width / 2f);
                float y = -Mathf.RoundToInt(_canvasRect.rect.height / 2f);

                if (_container.anchoredPosition.x != x || _container.anchoredPosition.y != y)
                {
                    _container.anchoredPosition = new Vector2(x,y);
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData == null) return;
            // A drag that starts on any other child does not move the window.
            if (eventData.pointerCurrentRaycast.gameObject == this._titleDrag)
            {
                _dragFlag = true;
                Vector2 mousePos = eventData.position;
                Vector2 localPoint = Vector2.zero;
                if (_canvasRect != null)
                {
                    if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect, mousePos, CameraManager.UICamera, out localPoint))
                    {
                        // The offset keeps the window's position relative to the pointer, so its
                        // pivot does not jump onto the pointer.
                        _dragOffset = _container.anchoredPosition - localPoint;
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_dragFlag)
            {
                return;
            }
            Vector2 mousePos = eventData.position;                          //鼠标位置
            Vector2 localPoint = Vector2.zero;                              //鼠标像素坐标
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect, mousePos, CameraManager.UICamera, out localPoint))
            {
                // x is kept between half the window width and the canvas width minus that. For
                // example, a 400-wide window on a 1920 canvas stays between 200 and 1720.
                Vector2 pos = _dragOffset + localPoint;
                RectTransform _rectTransform = _container;
                _rectTransform.anchoredPosition = _dragOffset + localPoint;

                //移动出屏幕处理
                if (pos.x < _rectTransform.rect.width / 2f)
                {
                    pos.x = _rectTransform.rect.width / 2f;
                }
                if (pos.x + _rectTransform.rect.width / 2f > _canvasRect.rect.width)
                {
                    pos.x = _canvasRect.rect.width - _rectTransform.rect.width / 2f;
                }
                // y runs downward from 0 at the top edge. For example, a 300-high window on a 1080
                // canvas stays between -150 and -930.
                if (pos.y > -_rectTransform.rect.height / 2f)      //顶部边距为0
                {
                    pos.y = -_rectTransform.rect.height / 2f;
                }
                if (pos.y - _rectTransform.rect.height / 2f < -_canvasRect.rect.height)
                {
                    pos.y = -_canvasRect.rect.height + _rectTransform.rect.height / 2f;
                }
                // Overwrites, in the same call, the unclamped position set above.
                _rectTransform.anchoredPosition = pos;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Reset so that later drags stay ignored until a new drag starts on the title.
            _dragFlag = false;
            _dragOffset = Vector2.zero;
        }

    }

}
