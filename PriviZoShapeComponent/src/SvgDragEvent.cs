/*
 * Owns the UI overlay used while a shape is inserted and keeps the geometry of the current drag.
 * On construction it builds a hidden, stretched panel with a MonoSvgDragOrClick component under
 * ShapeModule's main canvas, and StartDragOrClick shows or hides it. OnBeginDrag records the start
 * point, each CalculateVector2Offset turns the latest point into a scaled size, a sign pair and a
 * midpoint, and OnEndDrag resets them. It also raises the cursor show and reset callbacks for the
 * cross-line cursor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ShapeComponent
{
    public class SvgDragEvent {
        public float ScaleFactor = 0.5f;
        public Vector3 Start = Vector3.zero;
        public Vector2 Svgscare = Vector2.one;
        private Vector2 _svgtranslate = Vector3.zero;

        public SvgDragEvent()
        {
            InitCanvas();
        }

        private Texture2D _cursorTexture;

        public RectTransform CurrentRect { get; set; }
        public Vector2 Center { get; set; }

        /// <summary>
        /// 由拖拽方向计算的图形属性
        /// </summary>
        public Vector2 SvgTranslate
        {
            get { return _svgtranslate; }
            set { _svgtranslate = value; }
        }

        private Texture2D CursorTexture
        {
            get
            {
                if (_cursorTexture == null)
                {
                    _cursorTexture = ShapeModule.Instance.CursorTexture;
                }

                return _cursorTexture;
            }
        }

        /// <summary>
        ///添加挂载脚本，只接受到场景中，便于实时干预
        /// </summary>
        private void InitCanvas()
        {
            GameObject go = new GameObject("DrawCanvas");
            go.SetActive(false);
            CurrentRect = go.AddComponent<RectTransform>();
            Image image = CurrentRect.gameObject.AddComponent<Image>();
            // An alpha of 1 out of 255 keeps the panel practically invisible.
            image.color = new Color32(255, 255, 255, 1);
            image.material = Graphic.defaultGraphicMaterial;


            // The panel is parented without keeping its world position and stretched over the
            // whole parent with anchors 0 to 1. ResetSize then insets it to the viewport.
            go.transform.SetParent(ShapeModule.Instance.MainCanvas, false);
            CurrentRect.offsetMin = new Vector2(0, 0);
            CurrentRect.anchorMin = new Vector2(0, 0);
            CurrentRect.anchorMax = new Vector2(1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
            CurrentRect.gameObject.AddComponent<MonoSvgDragOrClick>()
                .Init(CurrentRect); //组件中转，但有隐患（不能主动配置固定的挂载位置）
            ResetSize();
            CurrentRect.gameObject.SetActive(false);
            // Placed last so it sits above its earlier siblings.
            go.transform.SetAsLastSibling();
        }

        /// <summary>
        /// 拖拽开始
        /// </summary>
        /// <param name="startpoint"></param>
        public void OnBeginDrag(Vector3 startpoint)
        {
            ShowCrossCursor();
            Start = startpoint;
        }

        /// <summary>
        /// 拖拽结束
        /// </summary>
        public void OnEndDrag()
        {
            Start = Vector3.zero;
            Svgscare = Vector2.one;
            ResetCursor();
        }

        /// <summary>
        /// 由拖拽方向计算的图形属性
        /// </summary>
        /// <param name="endpoint"></param>
        public void CalculateVector2Offset(Vector3 endpoint)
        {
            // A drag of zero length leaves the previous values in place.
            if (Start == endpoint)
                return;
            // Y is flipped, so dragging down gives a positive height. Example: start (100,200) and
            // end (160,150) with factor 0.5 give size (30,25), signs (-1,1) and center (130,175).
            Svgscare = new Vector2(-Start.x + endpoint.x, Start.y - endpoint.y) * ScaleFactor;
            int x = Start.x > endpoint.x ? 1 : -1;
            int y = Start.y > endpoint.y ? 1 : -1;
            _svgtranslate = new Vector2(x, y);
            Vector3 sum = endpoint + Start;
            Center = new Vector2(sum.x, sum.y) / 2;
        }

        /// <summary>
        /// 初始化画布偏移
        /// </summary>
        public void ResetSize()
        {
            if (CurrentRect != null)
            {
                // Entries 0 and 2 act as the lower-left and upper-right points. On a 1920x1080
                // screen, corners (100,50) and (1820,1030) give offsetMin (100,50) and offsetMax
                // (-100,-50).
                Vector2[] coners = ShapeModule.Instance.CornerViewPort;
                CurrentRect.offsetMin = coners[0];
                CurrentRect.offsetMax = new Vector2(coners[2].x - Screen.width, coners[2].y - Screen.height);
            }
        }

        /// <summary>
        /// 开启/关闭Canvas, 记录操作方式
        /// </summary>
        public void StartDragOrClick(bool isopen)
        {
            CurrentRect.gameObject.SetActive(isopen);
            // Moved to last sibling on every call, so it stays above siblings added after it was
            // created.
            CurrentRect.transform.SetAsLastSibling();
        }

        /// <summary>
        /// 拖拽显示十字光标
        /// </summary>
        public void ShowCrossCursor()
        {
            if (CursorTexture != null)
            {
                // The hotspot is the center of the texture, so the cross is centered on the
                // pointer.
                ShapeModuleEvent.onShowCursorRightNowEventCallBack.Invoke(ShapeCursorType.TextCrossLine, CursorTexture,
                    new Vector2(CursorTexture.width * 0.5f, CursorTexture.height * 0.5f));
            }
        }

        public void ResetCursor()
        {
            ShapeModuleEvent.OnResetCursorEventCallBack.Invoke(ShapeCursorType.TextCrossLine);
        }
    }
}
