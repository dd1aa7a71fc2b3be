/*
 * Draws a line with optional arrowheads at either end as Unity UI objects, each rendered by an
 * SVGImage from an SVG document loaded at runtime. Initiate loads a default SVG and splits copies
 * of it into a line document, a back-end arrow and a front-end arrow, creates their GameObjects
 * and two triangle markers per end, and parents all of them under the line object.
 * UpdateChildProperty then copies the current LineData (width, colour, dashes, opacity, arrow type
 * of each end) into those documents, regenerates them and sets the line and arrow sizes. Update
 * reads those sizes to fit the line across the parent's diagonal and shows or hides each end.
 * Fresh runs these two in that order, and Initiate must run before either, since they use the
 * objects it creates.
 */
using System;
using UnityEngine;
using SVGImporter;
using SVGImporter.Document;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using SVGImporter.Data;
using NSVGImporter.Data;
using Debug = UnityEngine.Debug;

namespace PriviZo.ShapeComponent
{
    // 箭头线条对象
    public class ArrowsLineBaseItem : IItemShape, IVertexEdit
    {

        /// <summary>
        /// Describes one arrowhead style as the shape factory returns it for a ShapeArrowType.
        /// UpdateChildProperty loads _svgContent into an end's arrow asset and checks _arrowType to
        /// decide how a diamond end is turned.
        /// </summary>
        public class ArrowSVGInfo
        {
            public string _svgContent;
            public string _svgName;
            public ShapeArrowType _arrowType;
        }

        // 线条数据
        protected ISvg _lineAssets = null;      // 用于生成自己的线条Svg      
        /// <summary>
        /// Initiate adds this renderer to the line object, and UpdateChildProperty adds a new one
        /// only when it is null, so one SVGImage is reused across refreshes.
        /// </summary>
        protected ISVGRenderer _lineRender ;    // 视觉对象渲染
        /// <summary>
        /// The single line element left after Initiate trims the line document. Initiate sets its
        /// endpoints to (0,0) and (100,0).
        /// </summary>
        private SVGLineElement line = null;
        // 箭头
        // 资源数据
        protected Vector2[] _bottomArrow = new Vector2[3];
        /// <summary>
        /// Initiate first fills this from the default file. UpdateChildProperty then replaces its
        /// content with the factory's SVG for the chosen back type.
        /// </summary>
        protected ISvg _bottomArrowAssets = null;    //用于生成左右箭头的箭头SVG
        // 视觉对象Object
        protected GameObject _bottomArrowObj = null;
        // 视觉对象渲染
        protected ISVGRenderer _bottomArrowRender;
        /// <summary>
        /// This is the bounding box of the arrow polyline's three points after they are shifted so
        /// the smallest x and y are 0.
        /// </summary>
        protected Rect _bottomArrowSize;   // 储存左箭头原本的Rect大小
        protected float _bottomRotAngle = 0f;


        /// <summary>
        /// These are the line's endpoints in SVG units at creation, (0,0) to (100,0), matching the
        /// 100-wide RectTransform that Initiate gives the line object.
        /// </summary>
        private readonly Vector2[] _line = new Vector2[2];

        // 资源数据
        protected Vector2[] _topArrow = new Vector2[3];
        /// <summary>
        /// Initiate loads this from the third polyline of the default file. Later refreshes replace
        /// it with the factory's SVG for the front type.
        /// </summary>
        protected ISvg _topArrowAssets = null;       //用于生成左右箭头的箭头SVG
        // 视觉对象Object
        protected GameObject _topArrowObj = null;
        // 视觉对象渲染
        protected ISVGRenderer _topArrowRender;
        protected Rect _topArrowSize;      // 储存右箭头原本的Rect大小

        /// <summary>
        /// Holds the current style values, read from Property.LineStyleProperty. Its two arrow-type
        /// fields decide which ends UpdateChildProperty styles and which layout Update picks.
        /// </summary>
        protected LineData _lineData;
        /// <summary>
        /// This and the two gizmo vectors below hold the values last passed to PreUpdate.
        /// </summary>
        private eQuadrant _DragEndQuadrant;
        private Vector3 _reverseGizmo;
        private Vector3 _dragGizmo;

        //三角形含箭头
        protected ISVGRenderer[] _frontTriangleRender = new ISVGRenderer[2];
        /// <summary>
        /// Each end has two triangle markers, index 0 and 1, which Update places on opposite sides
        /// of the line's axis. Entries with the same index in the render, asset and object arrays
        /// belong to the same marker.
        /// </summary>
        protected ISVGRenderer[] _backTriangleRender = new ISVGRenderer[2];
        protected SVGAssetNew[] _frontTriangleAssets = new SVGAssetNew[2];
        protected SVGAssetNew[] _backTriangleAssets = new SVGAssetNew[2];
        protected GameObject[] _frontTriangleObjs = new GameObject[2];
        protected GameObject[] _backTriangleObjs = new GameObject[2];
        /// <summary>
        /// Name of the default SVG that Initiate loads with SVGAssetLoader.LoadText. Its first
        /// three top-level elements are read as the back arrow polyline, the line element and the
        /// front arrow polyline.
        /// </summary>
        protected string _defaultSVGFile = "形状图标-03";
        /// <summary>
        /// Name of the triangle SVG. Initiate loads its text, whose first child is expected to be a
        /// group holding a polygon.
        /// </summary>
        protected string _triangleSvgPath = "05 等腰直角三角形";
        /// <summary>
        /// The text is kept so UpdateChildProperty can reload every triangle asset from it on each
        /// refresh. Recolouring then starts from the file's own values each time.
        /// </summary>
        protected string _triangleSvgContent = "";

        /// <summary>
        /// The line's RectTransform size as UpdateChildProperty leaves it: the rect's diagonal by
        /// the line width.
        /// </summary>
        protected Vector2 _curLineRectTransformSize;

        protected readonly float _decayScaleRatioArrow = 0.43f;
        /// <summary>
        /// UpdateChildProperty applies this to widths below 1 in place of ArrowdecayScaleRatio.
        /// </summary>
        protected readonly float _amplyScaleRatioArrow = 1.23f;

        /// <summary>
        /// Set through ByParseFlag. When it is set, Initiate keeps the arrow types already in the
        /// line data instead of deriving them from SvgAssets, and Update first resets the line
        /// transform under the parent. Update clears it on every return.
        /// </summary>
        private bool isByParse = false;
        /// <summary>
        /// The container whose rect sets the line's length and angle. Update reads its
        /// RectTransform and zeroes its rotation for a while, so it has to be assigned before
        /// Update runs.
        /// </summary>
        private Transform _parentItem = null;
        /// <summary>
        /// Root of the drawn line. Arrows and triangles are its children, so hiding this object
        /// also hides them.
        /// </summary>
        private GameObject _lineObj = null;
        /// <summary>
        /// PreUpdate writes the new positions, and OnEndDrag copies them into the old ones.
        /// </summary>
        private Vector2 _startScreenPos;
        private Vector2 _endScreenPos;
        private Vector2 _startScreenPoslast;
        private Vector2 _endScreenPoslast;

        #region implements property

        /// <summary>
        /// The shape's own SVG. Initiate counts its top-level elements to pick the default arrow
        /// ends, then trims it so the line element is left at index 0.
        /// </summary>
        public SVGImporter.Utils.ISvg SvgAssets { get; set; }
        /// <summary>
        /// Initiate does nothing while this is null. Both update paths read
        /// LineStyleProperty.LineData from it.
        /// </summary>
        public Shape2DProperty Property { get; set; }
        #endregion
        #region implements field
        // 是否特定形状转换而来的
        public bool ByParseFlag
        {
            get { return isByParse; }
            set { isByParse = value; }
        }
        public Transform ParentItem
        {
            get { return _parentItem; }
            set { _parentItem = value; }
        }
        /// <summary>
        /// Null until Initiate creates the line object.
        /// </summary>
        public GameObject LineObj
        {
            get { return _lineObj; }
        }

        /// <summary>
        /// Backed by the same field that PreUpdate writes.
        /// </summary>
        public Vector2 NewStartScreenPos
        {
            get
            {
                return _startScreenPos;
            }

            set
            {
                _startScreenPos = value;
            }
        }
        public Vector2 NewEndScreenPos
        {
            get
            {
                return _endScreenPos;
            }

            set
            {
                _endScreenPos = value;
            }
        }
        /// <summary>
        /// OnEndDrag copies the new position into this, so it holds where the last finished drag
        /// ended.
        /// </summary>
        public Vector2 OldStartScreenPos
        {
            get
            {
                return _startScreenPoslast;
            }

            set
            {
                _startScreenPoslast = value;
            }
        }
        public Vector2 OldEndScreenPos
        {
            get
            {
                return _endScreenPoslast;
            }

            set
            {
                _endScreenPoslast = value;
            }
        }
        #endregion

        /// <summary>
        /// Maps a stroke width to a shrink factor for arrowheads, so that arrow size grows more
        /// slowly than the line width. For example, width 4 gives 4 × 0.39 = 1.56 times the base
        /// size. Width 20 gives 20 × 0.26 = 5.2 times. Widths above 20, and widths in the gap
        /// between 10 and 11, fall through to 0.25.
        /// </summary>
        private float ArrowdecayScaleRatio(float strokeWidth)
        {
            // Negative and sub-1 widths give 1. Callers use this function only for widths above 1
            // and apply _amplyScaleRatioArrow to smaller widths.
            if (strokeWidth < 0f)
            {
                return 1f;
            }
            else if (0f <= strokeWidth && strokeWidth <= 1f)
            {
                return 1f;
            }
            else if (1f < strokeWidth && strokeWidth <= 2f)
            {
                return 0.49f;
            }
            else if (2f < strokeWidth && strokeWidth <= 3f)
            {
                return 0.42f;
            }
            else if (3f < strokeWidth && strokeWidth <= 4f)
            {
                return 0.39f;
            }
            else if (4f < strokeWidth && strokeWidth <= 5f)
            {
                return 0.36f;
            }
            else if (5f < strokeWidth && strokeWidth <= 9f)
            {
                // One band spans 5 to 9, so width 9 gives 9 × 0.33 = 2.97 times the base size, and
                // width 6 gives 1.98.
                return 0.33f;
            }
            else if (9f < strokeWidth && strokeWidth <= 10f)
            {
                return 0.3f;
            }
            else if (11f < strokeWidth && strokeWidth <= 12f)
            {
                return 0.29f;
            }
            else if (12f < strokeWidth && strokeWidth <= 15f)
            {
                return 0.27f;
            }
            else if (15f < strokeWidth && strokeWidth <= 20f)
            {
                return 0.26f;
            }

            return 0.25f;
        }

        // 拖拽结束时
        public void OnEndDrag()
        {
            // Records the final positions of the finished drag as the old positions, so the next
            // drag starts from them.
            _startScreenPoslast = _startScreenPos;
            _endScreenPoslast = _endScreenPos;
        }

        /// <summary>
        /// Stores the drag quadrant, both screen positions and the two gizmo vectors. It draws
        /// nothing itself, so the layout changes only when Update or Fresh runs after it.
        /// </summary>
        public void PreUpdate(eQuadrant quadrant, Vector2 startScreenPos, Vector2 endScreenPos, Vector3 reverseGizmo, Vector3 dragGizmo)
        {
            _DragEndQuadrant = quadrant;

            _startScreenPos = startScreenPos;
            _endScreenPos = endScreenPos;

            _reverseGizmo = reverseGizmo;
            _dragGizmo = dragGizmo;
        }

        #region implements method
        // 更新子部件属性
        public void UpdateChildProperty()
        {
            // Rebuilds every SVG from the current line data and resizes the line and arrows.
            // Update positions them afterwards from the sizes set here. The objects and arrays
            // touched here are created by Initiate.
            ILineStyleProperty lineStyleProperty = Property.LineStyleProperty;

            // The line data is read again on every call, so style changes made through Property
            // since the last refresh are picked up here.
            _lineData = lineStyleProperty.LineData;

            //
            // 更新线条属性
            //
            Vector2 viewSize = new Vector2(0, 0); // 当前的Viewport

            // 生成svg文件，只允许有一个rootElement下的元素
            var lineSVG = _lineAssets as SVGAssetNew;
            // viewSize stays (0,0) when the line asset is not an SVGAssetNew. Each arrow block
            // tests this value at its end to decide placement.
            if (lineSVG != null)
            {
                lineSVG.Document.rootElement.paintable.strokeWidth = _lineData.Width;
                lineSVG.Document.rootElement.paintable.strokeColor = _lineData.Color;

                // After Initiate, this document holds one child, the line element, so index 0 is
                // that element.
                SVGLineElement lineL = lineSVG.Document.rootElement.elementList[0] as SVGLineElement;
                if (lineL != null)
                {
                    // A zero width would make the line invisible and would also give a zero x size
                    // for the bounds division below, so the element is drawn with width 1. The
                    // root element still gets the raw width.
                    lineL.paintable.strokeWidth = _lineData.Width == 0 ? 1f : _lineData.Width;  // 线等于0时重设置为1
                    lineL.paintable.strokeColor = _lineData.Color;
                    // The dash array comes straight from the line data. The dot style below
                    // replaces it.
                    lineL.paintable.dashArray = _lineData.DashedArray;
                    lineL.paintable.strokeOpacity = _lineData.Opacity;
                    // Butt caps keep each dash at its exact length. Only the dot style switches to
                    // round caps.
                    lineL.paintable.strokeLineCap = SVGStrokeLineCapMethod.Butt;
                    // For the dot style, round caps on zero-length dashes draw a row of circles as
                    // wide as the stroke. The visible gaps also equal the width, so for width 3 the
                    // dash array is {0, 6}.
                    if (_lineData.DashedType == DashedLineType.Dot)//圆点需重新修改lineLineCap、dashArray
                    {
                        lineL.paintable.strokeLineCap = SVGStrokeLineCapMethod.Round;                       
                        lineL.paintable.dashArray = new float[] { 0f, lineL.paintable.strokeWidth * 2f };
                    }
                }

                //svg更新生成Sprite，设置视觉对象的资源
                lineSVG.OnUpdate(true);

                // The regenerated asset goes to the existing SVGImage. A new image is added only
                // when no renderer exists yet.
                if (_lineRender == null)
                    _lineRender = _lineObj.AddComponent<SVGImage>();
                var render = (_lineRender as SVGImage);
                render.vectorGraphics = lineSVG.SvgAsset;


                //设置大小,View Port
                Bounds tBound = _lineRender.StrokeShapeBounds;

                // The current rect, as Update last sized it, supplies the length used below.
                RectTransform tLineTransform = _lineObj.transform.GetComponent<RectTransform>();
                var tLineRectTransform = tLineTransform.rect;

                // The line's length is the diagonal of its current rect, so a 30 by 40 rect gives
                // 50. The height is first scaled so the stroke bounds keep their aspect ratio,
                // then set to the line width whenever the two differ.
                var tLength = (float)Math.Sqrt(tLineRectTransform.width * tLineRectTransform.width + tLineRectTransform.height * tLineRectTransform.height);
                var viewsizeheight = tLength / tBound.size.x * tBound.size.y;
                tLineTransform.sizeDelta = new Vector2(tLength, tLength / tBound.size.x * tBound.size.y);
                //线粗不为0时会发生数值修改，重新修改RectTransform.sizeDelta数值
                if (viewsizeheight > _lineData.Width || viewsizeheight < _lineData.Width)
                {
                    // In effect the height ends up equal to the line width. For width 3, with
                    // stroke bounds that would give a height of 2.5, the rect becomes the length
                    // by 3.
                    tLineTransform.sizeDelta = new Vector2(tLength, _lineData.Width);
                }

                //viewport 需要等于rect大小，而不是 width-height
                viewSize = tLineTransform.sizeDelta; // 当前的Viewport
                // Stored for later use. viewSize is also the value the arrow blocks test against
                // zero.
                _curLineRectTransformSize = viewSize;

                // 矩形线条设置viewport 
                //注意这里的viewport,需要和上面的RectTransform的size相等
                lineL.x1 = new SVGLength(0f);
                lineL.y1 = new SVGLength(0f);
                // x2 is the length of the size vector, so a 100 by 3 rect gives sqrt(100² + 3²),
                // about 100.04.
                lineL.x2 = new SVGLength(tLineTransform.sizeDelta.magnitude);
                lineL.y2 = new SVGLength(0f);
            }

            //绘制下方箭头
            Vector2 lastPoint = new Vector2(0, 0);
            // The same local is reused for the front arrow below.
            var arrow = _bottomArrowAssets as SVGAssetNew;

            // A null back type skips all back-end styling, including its triangles. Update hides
            // that end.
            if (arrow != null && _lineData._arrowTypeOfBack != ShapeArrowType.BACK_NULL)
            {
                #region 三角形箭头
                // The triangle pair is recoloured here whenever the back type is BACK_TRIANGLE.
                // Whether the pair is shown is decided in Update.
                if (_lineData._arrowTypeOfBack == ShapeArrowType.BACK_TRIANGLE)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        // Reloading the text restores the file's own values first, so recolouring
                        // never builds on the previous refresh.
                        _backTriangleAssets[i].RuntimeLoad(_triangleSvgContent);
                        // A stroke width of 0, with the fill set to the line colour, draws the
                        // triangle as a solid shape in that colour.
                        _backTriangleAssets[i].Document.rootElement.paintable.strokeWidth = 0;
                        _backTriangleAssets[i].Document.rootElement.paintable.strokeColor = _lineData.Color;
                        _backTriangleAssets[i].Document.rootElement.paintable.fillColor = _lineData.Color;
                        _backTriangleAssets[i].Document.rootElement.paintable.dashArray = _lineData.DashedArray;
                        _backTriangleAssets[i].Document.rootElement.paintable.strokeOpacity = _lineData.Opacity;
                        // The triangle file is read as a group at index 0 holding the polygon. If
                        // either cast fails, only the root gets the new colours.
                        SVGElement triangleEle = _backTriangleAssets[i].Document.rootElement.elementList[0] as SVGElement;
                        if (triangleEle != null)
                        {
                            triangleEle.paintable.strokeWidth = 0;
                            triangleEle.paintable.strokeColor = _lineData.Color;
                            triangleEle.paintable.fillColor = _lineData.Color;
                            SVGPolygonElement child = triangleEle.elementList[0] as SVGPolygonElement;
                            if (child != null)
                            {
                                child.paintable.strokeWidth = 0;
                                child.paintable.strokeColor = _lineData.Color;
                                child.paintable.fillColor = _lineData.Color;
                                child.paintable.strokeOpacity = _lineData.Opacity;
                                child.paintable.fillOpacity = _lineData.Opacity;
                            }
                        }
                        _backTriangleAssets[i].OnUpdate(true);

                        if (_backTriangleRender[i] == null)
                            _backTriangleRender[i] = _backTriangleObjs[i].AddComponent<SVGImage>();
                        _backTriangleRender[i].vectorGraphics = _backTriangleAssets[i].SvgAsset;
                    }
                }

                // The factory maps the back type to its SVG. When it returns null, the asset keeps
                // whatever it last loaded, either from Initiate or from an earlier refresh.
                ArrowSVGInfo arrowInfo = Shape2DManager.Instance.Shape2DFactory.GetArrowSVGInfoByType(_lineData._arrowTypeOfBack);

                if (arrowInfo != null)
                {
                    arrow.RuntimeLoad(arrowInfo._svgContent);
                }

                #endregion

                // The root stroke gets the line width, while the group and path inside get width 0
                // below, so the arrowhead shape itself is drawn by its fill.
                arrow.Document.rootElement.paintable.strokeWidth = _lineData.Width;
                arrow.Document.rootElement.paintable.strokeColor = _lineData.Color;
                arrow.Document.rootElement.paintable.fillColor = _lineData.Color;
                arrow.Document.rootElement.paintable.dashArray = _lineData.DashedArray;
                arrow.Document.rootElement.paintable.strokeOpacity = _lineData.Opacity;

                // The diamond shape is drawn unrotated at the back end. The front diamond below is
                // turned 180 degrees so the two ends mirror each other.
                if (arrowInfo != null && arrowInfo._arrowType == ShapeArrowType.BACK_DIAMOND)
                {
                    _bottomArrowObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                }

                // Arrow files are read as a group at index 0 holding a path. Other layouts skip
                // the inner recolouring.
                SVGElement lineE = arrow.Document.rootElement.elementList[0] as SVGElement;
                if (lineE != null)
                {
                    lineE.paintable.strokeWidth = 0;
                    lineE.paintable.strokeColor = _lineData.Color;
                    lineE.paintable.fillColor = _lineData.Color;
                    SVGPathElement child = lineE.elementList[0] as SVGPathElement;
                    if (child != null)
                    {
                        child.paintable.strokeWidth = 0;
                        child.paintable.strokeColor = _lineData.Color;
                        child.paintable.fillColor = _lineData.Color;
                        child.paintable.strokeOpacity = _lineData.Opacity;
                        child.paintable.fillOpacity = _lineData.Opacity;
                    }
                }

                //svg更新生成Sprite，设置视觉对象的资源
                arrow.OnUpdate(true);

                if (_bottomArrowRender == null)
                    _bottomArrowRender = _bottomArrowObj.AddComponent<SVGImage>();
                (_bottomArrowRender as SVGImage).vectorGraphics = arrow.SvgAsset;



                var arrowTransform = _bottomArrowObj.transform.GetComponent<RectTransform>();
                var rect = arrowTransform.rect;
                // Width 1 uses the base size. Widths above 1 are multiplied by the decay ratio,
                // and widths below 1 by _amplyScaleRatioArrow. For example, width 0.5 gives 0.5 ×
                // 1.23 = 0.615 times the base.
                if (Mathf.Approximately(_lineData.Width, 1f))
                {
                    arrowTransform.sizeDelta = new Vector2(_bottomArrowSize.width * _lineData.Width,
                        _bottomArrowSize.height * _lineData.Width);
                }
                else
                {
                    if (_lineData.Width > 1f)
                    {
                        // The size always starts from the base _bottomArrowSize, not from the
                        // current rect. For a 10 by 20 base and width 3 the factor is 3 × 0.42 =
                        // 1.26, giving 12.6 by 25.2.
                        arrowTransform.sizeDelta = new Vector2(_bottomArrowSize.width * _lineData.Width * ArrowdecayScaleRatio(_lineData.Width),
                            _bottomArrowSize.height * _lineData.Width * ArrowdecayScaleRatio(_lineData.Width));
                    }
                    else
                    {
                        arrowTransform.sizeDelta = new Vector2(_bottomArrowSize.width * _lineData.Width * _amplyScaleRatioArrow,
                            _bottomArrowSize.height * _lineData.Width * _amplyScaleRatioArrow);
                    }
                    // This test passes only while viewSize is still zero, that is when the line
                    // block above did not run. The arrow is then put at the line's origin.
                    if (Mathf.Approximately(viewSize.x, 0f) && Mathf.Approximately(viewSize.y, 0f))
                        _bottomArrowObj.transform.localPosition = new Vector3(viewSize.x * 0.5f, 0f, 0f);
                }
            }
            #region 箭头特定处理
            //绘制上方箭头
            //为上方箭头
            arrow = _topArrowAssets as SVGAssetNew;
            // 生成svg文件，只允许有一个rootElement下的元素
            if (arrow != null && _lineData._arrowTypeOfFront != ShapeArrowType.FRONT_NULL)
            {
                #region 三角形箭头
                // Front triangles are handled like the back ones: reloaded, filled with the line
                // colour and given to their own SVGImage.
                if (_lineData._arrowTypeOfFront == ShapeArrowType.FRONT_TRIANGLE)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        _frontTriangleAssets[i].RuntimeLoad(_triangleSvgContent);
                        _frontTriangleAssets[i].Document.rootElement.paintable.strokeWidth = 0;
                        _frontTriangleAssets[i].Document.rootElement.paintable.strokeColor = _lineData.Color;
                        _frontTriangleAssets[i].Document.rootElement.paintable.fillColor = _lineData.Color;
                        _frontTriangleAssets[i].Document.rootElement.paintable.dashArray = _lineData.DashedArray;
                        _frontTriangleAssets[i].Document.rootElement.paintable.strokeOpacity = _lineData.Opacity;
                        SVGElement triangleEle = _frontTriangleAssets[i].Document.rootElement.elementList[0] as SVGElement;
                        if (triangleEle != null)
                        {
                            triangleEle.paintable.strokeWidth = 0;
                            triangleEle.paintable.strokeColor = _lineData.Color;
                            triangleEle.paintable.fillColor = _lineData.Color;
                            SVGPolygonElement child = triangleEle.elementList[0] as SVGPolygonElement;
                            if (child != null)
                            {
                                child.paintable.strokeWidth = 0;
                                child.paintable.strokeColor = _lineData.Color;
                                child.paintable.fillColor = _lineData.Color;
                                child.paintable.strokeOpacity = _lineData.Opacity;
                                child.paintable.fillOpacity = _lineData.Opacity;
                            }
                        }
                        _frontTriangleAssets[i].OnUpdate(true);

                        if (_frontTriangleRender[i] == null)
                            _frontTriangleRender[i] = _frontTriangleObjs[i].AddComponent<SVGImage>();
                        _frontTriangleRender[i].vectorGraphics = _frontTriangleAssets[i].SvgAsset;
                    }
                }

                // If the factory returns null, the front document loaded earlier stays in place.
                ArrowSVGInfo arrowInfo = Shape2DManager.Instance.Shape2DFactory.GetArrowSVGInfoByType(_lineData._arrowTypeOfFront);

                if (arrowInfo != null)
                {
                    arrow.RuntimeLoad(arrowInfo._svgContent);
                }
                
                #endregion

                // The front root stroke is set to 0, so the front arrowhead is drawn by fill only.
                arrow.Document.rootElement.paintable.strokeWidth = 0;
                arrow.Document.rootElement.paintable.strokeColor = _lineData.Color;
                arrow.Document.rootElement.paintable.fillColor = _lineData.Color;
                arrow.Document.rootElement.paintable.dashArray = _lineData.DashedArray;
                arrow.Document.rootElement.paintable.strokeOpacity = _lineData.Opacity;

                if(arrowInfo != null && arrowInfo._arrowType == ShapeArrowType.FRONT_DIAMOND)
                {
                    // A front diamond is turned 180 degrees about z, against the back diamond's 0.
                    _topArrowObj.transform.localEulerAngles = new Vector3(0, 0, 180);
                }

                SVGElement lineE = arrow.Document.rootElement.elementList[0] as SVGElement;
                if (lineE != null)
                {
                    lineE.paintable.strokeWidth = 0;
                    lineE.paintable.strokeColor = _lineData.Color;
                    lineE.paintable.fillColor = _lineData.Color;
                    SVGPathElement child = lineE.elementList[0] as SVGPathElement;
                    if (child != null)
                    {
                        child.paintable.strokeWidth = 0;
                        child.paintable.strokeColor = _lineData.Color;
                        child.paintable.fillColor = _lineData.Color;
                        child.paintable.strokeOpacity = _lineData.Opacity;
                        child.paintable.fillOpacity = _lineData.Opacity;
                    }
                }

                //svg更新生成Sprite，设置视觉对象的资源
                arrow.OnUpdate(true);

                if (_topArrowRender == null)
                    _topArrowRender = _topArrowObj.AddComponent<SVGImage>();
                (_topArrowRender as SVGImage).vectorGraphics = arrow.SvgAsset;

                var arrowTransform = _topArrowObj.transform.GetComponent<RectTransform>();
                var rect = arrowTransform.rect;
                if (Mathf.Approximately(_lineData.Width, 1f))
                {
                    arrowTransform.sizeDelta = new Vector2(_topArrowSize.width * _lineData.Width,
                        _topArrowSize.height * _lineData.Width);
                    // This return ends the whole method. Any step added after the top-arrow block
                    // will not run when the width is 1.
                    return;
                }

                // Widths above 1 scale by ArrowdecayScaleRatio. For example, width 20 with a
                // 10-wide base gives 10 × 20 × 0.26 = 52.
                if (_lineData.Width > 1f)
                {
                    arrowTransform.sizeDelta = new Vector2(_topArrowSize.width * _lineData.Width * ArrowdecayScaleRatio(_lineData.Width),
                        _topArrowSize.height * _lineData.Width * ArrowdecayScaleRatio(_lineData.Width));
                }
                else
                {
                    arrowTransform.sizeDelta = new Vector2(_topArrowSize.width * _lineData.Width * _amplyScaleRatioArrow,
                        _topArrowSize.height * _lineData.Width * _amplyScaleRatioArrow);
                }
                // As at the back end, this applies only when viewSize is still zero and puts the
                // arrow at the line's origin.
                if (Mathf.Approximately(viewSize.x, 0f) && Mathf.Approximately(viewSize.y, 0f))
                    _topArrowObj.transform.localPosition = new Vector3(viewSize.x * 0.5f, 0f, 0f);
            }
            #endregion

        }
        #region 更新Update方法
        /// <summary>
        /// 更新
        /// </summary>
        public void Update(bool isInitiate = true, bool bHideAll = true)
        {
            // An object made by parsing another shape is reset to identity under the parent before
            // any layout, and the flag is cleared at every exit.
            if (isByParse)
            {
                _lineObj.transform.SetParent(_parentItem);
                _lineObj.transform.localPosition = new Vector3(0, 0, 0);
                _lineObj.transform.localEulerAngles = new Vector3(0, 0, 0);
                _lineObj.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            #region 获取父容器的宽度和高度
            // The line spans the diagonal of the parent rect, for example a 60 by 80 parent gives
            // a length of 100. The end screen positions don't change this length.
            Rect rect = _parentItem.GetComponent<RectTransform>().rect;
            var length = (float)Math.Sqrt(rect.width * rect.width + rect.height * rect.height);
            #endregion

            // The initial branch lays the line at a fixed 135 degrees through the parent's centre,
            // puts each arrow just past one end and returns. The later branch is the one that fits
            // the line to the parent's own angle.
            if (isInitiate)
            {
                _lineObj.transform.SetParent(_parentItem);
                _lineObj.transform.localPosition = new Vector3(0, 0, 0);
                // 135 is what the later branch also gives for a square parent, where atan(1) is 45
                // degrees and 180 − 45 = 135.
                _lineObj.transform.localEulerAngles = new Vector3(0, 0, 135);
                _lineObj.transform.localScale = new Vector3(1f, 1f, 1f);
                // With bHideAll true, nothing is activated here. Objects keep their active state,
                // except that ends without an arrow type are still hidden below.
                if (!bHideAll)
                {
                    _lineObj.SetActive(true);
                }

                // 设置角度为等边
                var rect2 = _lineObj.transform.GetComponent<RectTransform>().rect;
                RectTransform _lineTransform = _lineObj.transform.GetComponent<RectTransform>();
                Bounds tBound = _lineRender.StrokeShapeBounds;
                var tLength = (float)Math.Sqrt(rect.width * rect.width + rect.height * rect.height);
                // The height keeps the stroke-bounds aspect. With bounds of 100 by 3 and a length
                // of 50, the height is 1.5.
                _lineTransform.sizeDelta = new Vector2(tLength, tLength / tBound.size.x * tBound.size.y);
                if (_bottomArrowObj != null && _lineData._arrowTypeOfBack != ShapeArrowType.BACK_NULL)
                {
                    RectTransform lineArrowTransform = _bottomArrowObj.transform.GetComponent<RectTransform>();

                    // The arrow's centre is half the length plus half its own width along the
                    // line's axis, so its near edge meets the line's end. For length 100 and a
                    // 10-wide arrow, x is 55.
                    _bottomArrowObj.transform.localPosition = new Vector3(length * 0.5f + lineArrowTransform.sizeDelta.x / 2, 0f, 0f);
                    // 225 is the 45 degree base angle of the line plus 180 for the back arrow, as
                    // the inline note says.
                    _bottomArrowObj.transform.localEulerAngles = new Vector3(0, 0, 225); // 线条基准角度45，加上左箭头角度180
                    _bottomArrowObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    if (!bHideAll)
                    {
                        // Triangles appear only for the triangle type and only when the dash style
                        // is not dot.
                        if (_lineData._arrowTypeOfBack == ShapeArrowType.BACK_TRIANGLE && _lineData.DashedType != DashedLineType.Dot)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                _backTriangleObjs[i].SetActive(true);
                            }
                        }

                        _bottomArrowObj.SetActive(true);
                    }
                }
                else
                {
                    // These hiding calls use objects created by Initiate, even when the end has no
                    // arrow.
                    for (int i = 0; i < 2; i++)
                    {
                        _backTriangleObjs[i].SetActive(false);
                    }

                    _bottomArrowObj.SetActive(false);
                }

                if (_topArrowObj != null && _lineData._arrowTypeOfFront != ShapeArrowType.FRONT_NULL)
                {
                    RectTransform lineArrowTransform = _topArrowObj.transform.GetComponent<RectTransform>();
                    // The front arrow mirrors the back one, at the same distance on the negative
                    // side.
                    _topArrowObj.transform.localPosition = new Vector3(-(length * 0.5f + lineArrowTransform.sizeDelta.x / 2), 0f, 0f);
                    _topArrowObj.transform.localEulerAngles = new Vector3(0, 0, 225); ;                    // 方位不变，让初始菜单不显示即可
                    _topArrowObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    if (!bHideAll)
                    {
                        if (_lineData._arrowTypeOfFront == ShapeArrowType.FRONT_TRIANGLE && _lineData.DashedType != DashedLineType.Dot)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                _frontTriangleObjs[i].SetActive(true);
                            }
                        }

                        _topArrowObj.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < 2; i++)
                    {
                        _frontTriangleObjs[i].SetActive(false);
                    }

                    _topArrowObj.SetActive(false);
                }
                isByParse = false;
                return;
            }
            //保存父控件的角度，并重设父控件的角度，用于计算起始点
            Vector3 parentAngle = _parentItem.localEulerAngles;
            Quaternion quaParentInverseRot = Quaternion.Inverse(_parentItem.localRotation);
            // The parent's rotation is zeroed while the layout is set and restored at both later
            // exits, so positions are worked out against an unrotated parent.
            _parentItem.localEulerAngles = new Vector3(0, 0, 0);


            bool frontflag = false;
            bool backflag = false;
            Vector2 arrowSizeDeltaW = new Vector2(0, 0);

            // With no property line, the line is hidden, which also hides every child, and the
            // parent's angle is restored before returning.
            if (_lineData.PropertyLineType == PropertyLineType.NONE_PROPERTY_LINE)
            {
                if (_lineObj != null)
                {
                    _lineObj.SetActive(false);
                }

                _parentItem.localEulerAngles = parentAngle;
                isByParse = false;
                return;
            }
            if (_lineObj != null)
            {
                _lineObj.SetActive(true);
            }
            #region 获取线段起末位置并计算线段方向
            Vector2 dirVec = new Vector2(0, 0);
            Vector2 tEndScreenPos = new Vector2(0, 0);
            // The direction comes from the parent rect alone: (width, height) minus a zero start.
            // A 60 by 80 parent gives (0.6, 0.8) after normalising.
            tEndScreenPos = new Vector2(rect.width, rect.height) - tEndScreenPos;
            dirVec = tEndScreenPos;

            dirVec.Normalize();
            #endregion
            // lineAngle is the diagonal's angle from the x axis in radians. It lies between 0 and
            // π/2 because absolute values are used, and a zero-width parent gives π/2. For 60 by
            // 80 it is atan(80/60), about 0.927 or 53.13 degrees.
            double lineAngle = 0.0d;
            //计算线条X轴的夹角
            if (Mathf.Approximately(dirVec.x, 0f))
                lineAngle = Math.PI / 2;
            else
            {
                Vector3 direction = _endScreenPos - _startScreenPos;
                direction.Normalize();
                double tan = Math.Abs(direction.y) / Math.Abs(direction.x);
                double tan0 = Math.Abs(rect.height) / Math.Abs(rect.width);
                lineAngle = Math.Atan(Math.Abs(dirVec.y) / Math.Abs(dirVec.x));
            }

            // The sizes set below keep the line's current height, which UpdateChildProperty set to
            // the line width.
            RectTransform lineTransform = _lineObj.transform.GetComponent<RectTransform>();
            var lineRect = lineTransform.rect;

            #region 获得箭头的信息
            // Each end that has an arrow sets a flag and records its arrow size. The two flags
            // choose one of the four layouts below.
            if (_bottomArrowObj != null && _lineData._arrowTypeOfBack != ShapeArrowType.BACK_NULL)
            {
                RectTransform lineArrowTransform = _bottomArrowObj.transform.GetComponent<RectTransform>();

                if (!bHideAll)
                {
                    if (_lineData._arrowTypeOfBack == ShapeArrowType.BACK_TRIANGLE && _lineData.DashedType != DashedLineType.Dot)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            _backTriangleObjs[i].SetActive(true);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            _backTriangleObjs[i].SetActive(false);
                        }
                    }

                    _bottomArrowObj.SetActive(true);
                }
                backflag = true;
                // When both ends have arrows, this value is overwritten by the front arrow's size,
                // so the two-arrow layout below assumes both ends have the same width.
                arrowSizeDeltaW = lineArrowTransform.sizeDelta;
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    _backTriangleObjs[i].SetActive(false);
                }

                // These hiding calls use objects created by Initiate, even when the end has no
                // arrow.
                _bottomArrowObj.SetActive(false);
            }
            if (_topArrowObj != null && _lineData._arrowTypeOfFront != ShapeArrowType.FRONT_NULL)
            {
                RectTransform lineArrowTransform = _topArrowObj.transform.GetComponent<RectTransform>();

                if (!bHideAll)
                {
                    if (_lineData._arrowTypeOfFront == ShapeArrowType.FRONT_TRIANGLE && _lineData.DashedType != DashedLineType.Dot)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            _frontTriangleObjs[i].SetActive(true);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            _frontTriangleObjs[i].SetActive(false);
                        }
                    }
                    _topArrowObj.SetActive(true);
                }
                frontflag = true;
                arrowSizeDeltaW = lineArrowTransform.sizeDelta;
            }
            else
            {
                for (int i = 0; i < 2; i++)
                {
                    _frontTriangleObjs[i].SetActive(false);
                }

                _topArrowObj.SetActive(false);
            }
            #endregion

            #region 计算线条长度， 利用旋转中心点始终不变计算
            if (frontflag && backflag)
            {
                // The line is shortened by one arrow width for each arrowed end, so the arrowheads
                // fit inside the diagonal. For example, length 100 with 10-wide arrows at both
                // ends gives an 80-wide line.
                lineTransform.sizeDelta = new Vector2((float)(length - 2 * arrowSizeDeltaW.x), lineTransform.sizeDelta.y);
                // The line is centred and spans from −(length/2 − w) to length/2 − w, which leaves
                // w at each end for an arrow.
                lineTransform.localPosition = new Vector3(0, 0, lineTransform.localPosition.z);

                // 重置双箭头位置
                RectTransform lineArrowTransform = _bottomArrowObj.transform.GetComponent<RectTransform>();
                // The bottom arrow's centre is at −(length/2 − w/2). With length 100 and w 10, it
                // sits at −45 and spans −50 to −40, meeting the line's end.
                _bottomArrowObj.transform.localPosition = new Vector3(-(float)(length * 0.5f - lineArrowTransform.sizeDelta.x / 2), 0f, 0f);
                // 重置双三角形位置
                if (_lineData._arrowTypeOfFront == ShapeArrowType.FRONT_TRIANGLE)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        RectTransform lineTriangleTransform = _frontTriangleObjs[i].transform as RectTransform;
                        // Triangle markers are half the line's height on each side and sit above
                        // and below the axis, turned by 90 degree steps so they point in opposite
                        // directions.
                        lineTriangleTransform.sizeDelta = new Vector2(lineTransform.sizeDelta.y / 2, lineTransform.sizeDelta.y / 2);
                        //平行于
                        if (i == 0)
                        {
                            _frontTriangleObjs[i].transform.localEulerAngles = new Vector3(0, 0, 180);
                            // x = length/2 − w + t/2 puts the triangle's inner edge at the line's
                            // end. With length 100, w 10 and a line height of 4, the side t is 2,
                            // x is 41 and y is ±1.
                            _frontTriangleObjs[i].transform.localPosition = new Vector3((float)(length * 0.5f - lineArrowTransform.sizeDelta.x + lineTriangleTransform.sizeDelta.x / 2), lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                        else
                        {
                            _frontTriangleObjs[i].transform.localEulerAngles = new Vector3(0, 0, 270);
                            _frontTriangleObjs[i].transform.localPosition = new Vector3((float)(length * 0.5f - lineArrowTransform.sizeDelta.x + lineTriangleTransform.sizeDelta.x / 2), -lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                    }
                }

                RectTransform lineArrowTransformBack = _topArrowObj.transform.GetComponent<RectTransform>();
                // The top arrow mirrors the bottom one and sits at +45 with the same numbers.
                _topArrowObj.transform.localPosition = new Vector3((float)(length * 0.5f - lineArrowTransformBack.sizeDelta.x / 2), 0f, 0f);
                // 重置双三角形位置
                if (_lineData._arrowTypeOfBack == ShapeArrowType.BACK_TRIANGLE)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        RectTransform lineTriangleTransform = _backTriangleObjs[i].transform as RectTransform;
                        lineTriangleTransform.sizeDelta = new Vector2(lineTransform.sizeDelta.y / 2, lineTransform.sizeDelta.y / 2);
                        //平行于
                        if (i == 0)
                        {
                            // Back triangles use the same offset on the negative side. Index 0
                            // keeps its current rotation and index 1 is turned 90 degrees.
                            _backTriangleObjs[i].transform.localPosition = new Vector3(-(float)(length * 0.5f - lineArrowTransformBack.sizeDelta.x + lineTriangleTransform.sizeDelta.x / 2), -lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                        else
                        {
                            _backTriangleObjs[i].transform.localEulerAngles = new Vector3(0, 0, 90); ;
                            _backTriangleObjs[i].transform.localPosition = new Vector3(-(float)(length * 0.5f - lineArrowTransformBack.sizeDelta.x + lineTriangleTransform.sizeDelta.x / 2), lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                    }
                }
            }
            else if (backflag && !frontflag)
            {
                // With one arrow, the line loses one arrow width, and its centre moves half that
                // width toward the end without an arrow, so the line and the arrow together still
                // fill the diagonal.
                lineTransform.sizeDelta = new Vector2((float)(length - arrowSizeDeltaW.x), lineTransform.sizeDelta.y);
                //箭头旋转靠近line的角度
                float offsetx = arrowSizeDeltaW.x * 0.5f * (float)Math.Cos(lineAngle);
                float offsety = arrowSizeDeltaW.x * 0.5f * (float)Math.Sin(lineAngle);
                // The shift is given in the unrotated parent's axes. The line's final angle is 180
                // − lineAngle degrees, so its local +x points along (−cos, sin) of lineAngle, and
                // (−offsetx, offsety) is w/2 along that axis. For length 100 and w 10, the 90-wide
                // line spans −40 to 50 along the diagonal.
                lineTransform.localPosition = new Vector3(-offsetx, offsety, lineTransform.localPosition.z);
                // 重置双箭头位置
                RectTransform lineArrowTransform = _bottomArrowObj.transform.GetComponent<RectTransform>();
                // In the line's own frame the line spans −45 to 45, so the arrow centred at
                // −length/2 = −50 spans −55 to −45 and meets the line's end.
                _bottomArrowObj.transform.localPosition = new Vector3((float)(-(length * 0.5f)), 0f, 0f);
                // 重置双三角形位置
                if (_lineData._arrowTypeOfBack == ShapeArrowType.BACK_TRIANGLE)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        RectTransform lineTriangleTransform = _backTriangleObjs[i].transform as RectTransform;
                        lineTriangleTransform.sizeDelta = new Vector2(lineTransform.sizeDelta.y / 2, lineTransform.sizeDelta.y / 2);
                        //平行于
                        if (i == 0)
                        {
                            // The inner edge of each triangle lands at −(length/2 − w/2), which is
                            // the arrow's inner edge in the line's frame. The triangle then
                            // extends t beyond it.
                            _backTriangleObjs[i].transform.localPosition = new Vector3(-(float)(length * 0.5f - lineArrowTransform.sizeDelta.x / 2 + lineTriangleTransform.sizeDelta.x / 2), -lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                        else
                        {
                            _backTriangleObjs[i].transform.localEulerAngles = new Vector3(0, 0, 90); ;
                            _backTriangleObjs[i].transform.localPosition = new Vector3(-(float)(length * 0.5f - lineArrowTransform.sizeDelta.x / 2 + lineTriangleTransform.sizeDelta.x / 2), lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                    }
                }
            }
            else if (!backflag && frontflag)
            {
                // This mirrors the back-only case: the shift is w/2 along local −x, toward the
                // back end without an arrow, and the top arrow sits at +length/2 in the line's
                // frame.
                lineTransform.sizeDelta = new Vector2((float)(length - arrowSizeDeltaW.x), lineTransform.sizeDelta.y);
                float offsetx = arrowSizeDeltaW.x * 0.5f * (float)Math.Cos(lineAngle);
                float offsety = arrowSizeDeltaW.x * 0.5f * (float)Math.Sin(lineAngle);
                lineTransform.localPosition = new Vector3(offsetx, -offsety, lineTransform.localPosition.z);
                // 重置双箭头位置
                RectTransform lineArrowTransform = _topArrowObj.transform.GetComponent<RectTransform>();
                _topArrowObj.transform.localPosition = new Vector3((float)(length * 0.5f), 0f, 0f);
                // 重置双三角形位置
                if (_lineData._arrowTypeOfFront == ShapeArrowType.FRONT_TRIANGLE)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        RectTransform lineTriangleTransform = _frontTriangleObjs[i].transform as RectTransform;
                        lineTriangleTransform.sizeDelta = new Vector2(lineTransform.sizeDelta.y / 2, lineTransform.sizeDelta.y / 2);
                        //平行于
                        if (i == 0)
                        {
                            // As in the two-arrow layout, the 180-degree triangle sits above the
                            // axis and the 270-degree one below it. Only their indices are
                            // swapped.
                            _frontTriangleObjs[i].transform.localEulerAngles = new Vector3(0, 0, 270);
                            _frontTriangleObjs[i].transform.localPosition = new Vector3((float)(length * 0.5f - lineArrowTransform.sizeDelta.x / 2 + lineTriangleTransform.sizeDelta.x / 2), -lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                        else
                        {
                            _frontTriangleObjs[i].transform.localEulerAngles = new Vector3(0, 0, 180);
                            _frontTriangleObjs[i].transform.localPosition = new Vector3((float)(length * 0.5f - lineArrowTransform.sizeDelta.x / 2 + lineTriangleTransform.sizeDelta.x / 2), lineTriangleTransform.sizeDelta.y / 2, 0f);
                        }
                    }
                }
            }
            else
            {
                // With no arrows, the line covers the whole diagonal and is centred on the parent.
                lineTransform.sizeDelta = new Vector2((float)length, lineTransform.sizeDelta.y);
                lineTransform.localPosition = new Vector3(0, 0, lineTransform.localPosition.z);
            }
            #endregion

            //线条旋转 通过线条始终始终不被改变的中心点
            _lineObj.transform.localEulerAngles = new Vector3(0, 0, 180 - (float)lineAngle / Mathf.PI * 180);
            // The rotation just set is 180 − lineAngle in degrees, which is 126.87 for a 60 by 80
            // parent. The parent then gets back the angle saved at the start.
            _parentItem.localEulerAngles = parentAngle;

            isByParse = false;
        }
        #endregion

        // 实例化
        public void Initiate()
        {
            // Without Property nothing is created. The later methods then dereference null
            // objects, so Initiate has to succeed before UpdateChildProperty or Update is called.
            if (Property == null)
                return;
            //
            // 加载线箭头资源文件
            //
            string assetSVG = SVGAssetLoader.LoadText(_defaultSVGFile);

            //
            // 计算左下箭头
            _bottomRotAngle = 0f;

            // The line data is read before the switch below, which may overwrite its arrow types.
            _lineData = Property.LineStyleProperty.LineData;

            #region 生成箭头的svg文件
            if (!ByParseFlag)
            {
                // The number of top-level elements in the shape's own SVG sets the default arrow
                // ends: one means a plain line, two means an arrow at the back end only, three
                // means arrows at both ends. Other counts leave _lineData unchanged.
                switch (SvgAssets.Document.rootElement.elementList.Count)
                {
                    case 1:
                        {
                            _lineData.ArrowType = ArrowType.None;
                            _lineData._arrowTypeOfFront = ShapeArrowType.FRONT_NULL;
                            _lineData._arrowTypeOfBack = ShapeArrowType.BACK_NULL;
                        }
                        break;
                    case 2:
                        {
                            _lineData.ArrowType = ArrowType.BottomArrow;
                            _lineData._arrowTypeOfFront = ShapeArrowType.FRONT_NULL;
                            _lineData._arrowTypeOfBack = ShapeArrowType.BACK_ARROW;
                        }
                        break;
                    case 3:
                        {
                            _lineData.ArrowType = ArrowType.All;
                            _lineData._arrowTypeOfFront = ShapeArrowType.FRONT_ARROW;
                            _lineData._arrowTypeOfBack = ShapeArrowType.BACK_ARROW;
                        }
                        break;
                }

            }

            _bottomArrowObj = new GameObject("bottomArrow");
            _bottomArrowRender = _bottomArrowObj.AddComponent<SVGImage>();
            _bottomArrowAssets = new SVGAssetNew();
            (_bottomArrowAssets as SVGAssetNew).RuntimeLoad(assetSVG);
            // The bottom arrow is the first polyline of the default SVG and the top arrow (below)
            // is the third. Both reads expect a polyline with at least three points.
            var svgBottomAssetsElm0 = _bottomArrowAssets.Document.rootElement.elementList[0] as SVGPolylineElement;
            // The polyline starts with the line's width at creation. UpdateChildProperty restyles
            // it from the line data on each refresh.
            svgBottomAssetsElm0.paintable.strokeWidth = _lineData.Width;
            // viewport设置时为了不重新计算，将三角形设置到最大，当线粗发送改变时，对箭头三角形重新设置viewport
            _bottomArrow[0] = svgBottomAssetsElm0.listPoints[0];
            _bottomArrow[1] = svgBottomAssetsElm0.listPoints[1];
            _bottomArrow[2] = svgBottomAssetsElm0.listPoints[2];


            // Removing index 1 twice leaves only the first polyline, because the second call
            // removes the element that shifted down into index 1. This needs at least three
            // children in the loaded file, or it throws.
            _bottomArrowAssets.Document.rootElement.elementList.RemoveAt(1);
            _bottomArrowAssets.Document.rootElement.elementList.RemoveAt(1);
            (_bottomArrowAssets as SVGAssetNew).OnUpdate(true);
            (_bottomArrowRender as SVGImage).vectorGraphics = _bottomArrowAssets.SvgAsset;

            // These seeds let the first point set all four bounds of the three original, unshifted
            // points.
            float minx = float.MaxValue;
            float miny = float.MaxValue;
            float maxx = float.MinValue;
            float maxy = float.MinValue;
            //计算前先调整坐标，不然宽度高度过大
            var arrowElement = svgBottomAssetsElm0;

            for (int i = 0; i < _bottomArrow.Length; i++)
            {
                minx = Math.Min(minx, _bottomArrow[i].x);
                miny = Math.Min(miny, _bottomArrow[i].y);
                maxx = Math.Max(maxx, _bottomArrow[i].x);
                maxy = Math.Max(maxy, _bottomArrow[i].y);
            }

            // The three points are shifted so the smallest x and y become 0. For example, points
            // (10,5), (20,15), (10,25) become (0,0), (10,10), (0,20) with a 10 by 20 size. This
            // keeps the viewport and RectTransform tight around the triangle.
            arrowElement.listPoints[0] = new Vector2(_bottomArrow[0].x - minx, _bottomArrow[0].y - miny);
            arrowElement.listPoints[1] = new Vector2(_bottomArrow[1].x - minx, _bottomArrow[1].y - miny);
            arrowElement.listPoints[2] = new Vector2(_bottomArrow[2].x - minx, _bottomArrow[2].y - miny);
            // This unscaled size is the base that UpdateChildProperty multiplies by the line width
            // and a scale ratio. It is set only here, so arrow sizes don't grow with each refresh.
            _bottomArrowSize = new Rect(0, 0, Math.Abs(maxx - minx), Math.Abs(maxy - miny));
            // The polyline's viewport, the root's viewport and the object's RectTransform all get
            // the shifted box, so the arrow object starts at its base size.
            svgBottomAssetsElm0.paintable.viewport = _bottomArrowSize;
            _bottomArrowAssets.Document.rootElement.paintable.viewport = _bottomArrowSize;
            _bottomArrowObj.transform.GetComponent<RectTransform>().sizeDelta = _bottomArrowSize.size;
            // Arrows start hidden. Update activates them when their type is set and bHideAll is
            // false.
            _bottomArrowObj.SetActive(false);

            //创建上部的箭头
            _topArrowObj = new GameObject("topArrow");
            _topArrowRender = _topArrowObj.AddComponent<SVGImage>();
            _topArrowAssets = new SVGAssetNew();

            (_topArrowAssets as SVGAssetNew).RuntimeLoad(assetSVG);
            // The top arrow is taken from element 2 of the same default file. Its points get the
            // same bounding box and shift as the bottom arrow's.
            var svgTopAssetsElm2 = _topArrowAssets.Document.rootElement.elementList[2] as SVGPolylineElement;
            svgTopAssetsElm2.paintable.strokeWidth = _lineData.Width;
            // viewport设置时为了不重新计算，将三角形设置到最大，当线粗发送改变时，对箭头三角形重新设置viewport
            _topArrow[0] = svgTopAssetsElm2.listPoints[0];
            _topArrow[1] = svgTopAssetsElm2.listPoints[1];
            _topArrow[2] = svgTopAssetsElm2.listPoints[2];

            // The polyline at index 2 is copied into slot 0, then index 1 is removed twice, which
            // drops the old index 1 and the now-shifted duplicate of index 2. The top arrow ends
            // up with only that one polyline.
            _topArrowAssets.Document.rootElement.elementList[0] = _topArrowAssets.Document.rootElement.elementList[2];
            _topArrowAssets.Document.rootElement.elementList.RemoveAt(1);
            _topArrowAssets.Document.rootElement.elementList.RemoveAt(1);
            (_topArrowAssets as SVGAssetNew).OnUpdate(true);
            (_topArrowRender as SVGImage).vectorGraphics = _topArrowAssets.SvgAsset;

            minx = float.MaxValue;
            miny = float.MaxValue;
            maxx = float.MinValue;
            maxy = float.MinValue;

            for (int i = 0; i < _topArrow.Length; i++)
            {
                minx = Math.Min(minx, _topArrow[i].x);
                miny = Math.Min(miny, _topArrow[i].y);
                maxx = Math.Max(maxx, _topArrow[i].x);
                maxy = Math.Max(maxy, _topArrow[i].y);
            }

            arrowElement = svgTopAssetsElm2;
            arrowElement.listPoints[0] = new Vector2(_topArrow[0].x - minx, _topArrow[0].y - miny);
            arrowElement.listPoints[1] = new Vector2(_topArrow[1].x - minx, _topArrow[1].y - miny);
            arrowElement.listPoints[2] = new Vector2(_topArrow[2].x - minx, _topArrow[2].y - miny);
            // This is the front arrow's base size, which UpdateChildProperty uses the same way as
            // _bottomArrowSize.
            _topArrowSize = new Rect(0, 0, Math.Abs(maxx - minx), Math.Abs(maxy - miny));

            #region 三角形箭头
            ////三角形处理
            if (_lineData.ArrowType != ArrowType.None)
                SvgAssets.Document.rootElement.elementList[0] = SvgAssets.Document.rootElement.elementList[1];
            #endregion
            // The top arrow's viewports and RectTransform get the shifted box, as the bottom
            // arrow's did.
            svgTopAssetsElm2.paintable.viewport = _topArrowSize;
            _topArrowAssets.Document.rootElement.paintable.viewport = _topArrowSize;
            _topArrowObj.transform.GetComponent<RectTransform>().sizeDelta = _topArrowSize.size;
            _topArrowObj.SetActive(false);

            //左下箭头和右上箭头
            if (_lineData.ArrowType != ArrowType.None)
                SvgAssets.Document.rootElement.elementList.RemoveAt(1);

            // When the arrow type came from the switch, these steps leave only the line element.
            // Three elements [back, line, front] become [line, line, front] after the copy above,
            // then [line, front], then [line]. Two elements become [line, line], then [line].
            if (_lineData.ArrowType == ArrowType.All)
                SvgAssets.Document.rootElement.elementList.RemoveAt(1);

            #endregion

            #region 线条的资源数据
            _line[0] = new Vector2(0f, 0f);
            _line[1] = new Vector2(100f, 0f);


            _lineObj = new GameObject("line");
            var lineObject = _lineObj.transform.gameObject;
            //创建时默认矩形，及创建SVGline
            lineObject.AddComponent<RectTransform>();
            // 100 by 10 matches the x2 of 100 given to the line element below. UpdateChildProperty
            // later resizes the rect to the diagonal by the line width.
            _lineObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 10f);
            _lineRender = _lineObj.AddComponent<SVGImage>();
            _lineAssets = new SVGAssetNew();

            // 矩形线条设置viewport
            (_lineAssets as SVGAssetNew).RuntimeLoad(assetSVG);
            // Slot 1 of the loaded SVG is moved into slot 0 and the two following entries are
            // removed, so this document keeps exactly one child; the SVGLineElement cast below
            // depends on that element being at index 1 of the loaded file.
            _lineAssets.Document.rootElement.elementList[0] = _lineAssets.Document.rootElement.elementList[1];
            _lineAssets.Document.rootElement.elementList.RemoveAt(1);
            _lineAssets.Document.rootElement.elementList.RemoveAt(1);

            line = _lineAssets.Document.rootElement.elementList[0] as SVGLineElement;
            line.x1 = new SVGLength(0f);
            line.y1 = new SVGLength(0f);
            line.x2 = new SVGLength(_line[1].x);
            line.y2 = new SVGLength(_line[1].y);

            (_lineAssets as SVGAssetNew).OnUpdate(true);
            (_lineRender as SVGImage).vectorGraphics = _lineAssets.SvgAsset;
            // The line starts hidden. Update activates it on its initial pass with bHideAll false,
            // and on any later pass while a property line is set.
            _lineObj.SetActive(false);
            #endregion

            // Arrows and triangles are made children of the line object, so their local positions
            // and angles below are measured along the line's own axis and follow the line's
            // rotation.
            _topArrowObj.transform.SetParent(_lineObj.transform);
            _bottomArrowObj.transform.SetParent(_lineObj.transform);

            #region 加载三角形数据
            _triangleSvgContent = SVGAssetLoader.LoadText(_triangleSvgPath);
            for (int i = 0; i < 2; i++)
            {
                // Each triangle gets its own object, image and asset, so the two of a pair can be
                // rotated and placed apart.
                _frontTriangleObjs[i] = new GameObject("frontTraingle" + i);
                _frontTriangleRender[i] = _frontTriangleObjs[i].AddComponent<SVGImage>();
                _frontTriangleAssets[i] = new SVGAssetNew();
                _frontTriangleAssets[i].RuntimeLoad(_triangleSvgContent);
                var tempSVGAssetsElm0 = _frontTriangleAssets[i].Document.rootElement.elementList[0] as SVGElement;
                var tempSVGAssetsElm0Elm0 = tempSVGAssetsElm0.elementList[0] as SVGPolygonElement;
                // The polygon's stroke starts at the creation-time width. UpdateChildProperty
                // later sets it to 0 and fills the shape.
                tempSVGAssetsElm0Elm0.paintable.strokeWidth = _lineData.Width;
                _frontTriangleAssets[i].OnUpdate(true);
                _frontTriangleRender[i].vectorGraphics = _frontTriangleAssets[i].SvgAsset;
                // 18 by 18 is only a starting size. Update resizes each triangle to half the
                // line's height whenever that end has triangle markers.
                _frontTriangleObjs[i].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(18f, 18f);
                _frontTriangleObjs[i].SetActive(false);
                _frontTriangleObjs[i].transform.SetParent(_lineObj.transform);
            }

            for (int i = 0; i < 2; i++)
            {
                _backTriangleObjs[i] = new GameObject("backTraingle" + i);
                _backTriangleRender[i] = _backTriangleObjs[i].AddComponent<SVGImage>();
                _backTriangleAssets[i] = new SVGAssetNew();
                _backTriangleAssets[i].RuntimeLoad(_triangleSvgContent);
                var tempSVGAssetsElm0 = _backTriangleAssets[i].Document.rootElement.elementList[0] as SVGElement;
                var tempSVGAssetsElm0Elm0 = tempSVGAssetsElm0.elementList[0] as SVGPolygonElement;
                tempSVGAssetsElm0Elm0.paintable.strokeWidth = _lineData.Width;
                _backTriangleAssets[i].OnUpdate(true);
                _backTriangleRender[i].vectorGraphics = _backTriangleAssets[i].SvgAsset;
                _backTriangleObjs[i].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(18f, 18f);
                _backTriangleObjs[i].SetActive(false);
                _backTriangleObjs[i].transform.SetParent(_lineObj.transform);
            }
            #endregion

        }

        public void OnGizmosDrag(Vector3 endPoint, Vector2 scale)
        {
            Debug.Log("ArrowLine OnGizmosDrag");
            var assets = SvgAssets;            // 访问属性be aware of unexpected behaviors
        }

        public void OnDrag(Vector2 startScreenPos, Vector2 endScreenPos, Vector2 scale)
        {

        }

        /// <summary>
        /// The properties must be rebuilt before the layout, because Update reads the arrow sizes
        /// that UpdateChildProperty sets.
        /// </summary>
        public void Fresh()
        {
            UpdateChildProperty();
            // Passing false for both arguments takes the layout branch that fits the parent's
            // angle and lets arrows and triangles be shown.
            Update(false, false);
        }

        #endregion

    }
}
