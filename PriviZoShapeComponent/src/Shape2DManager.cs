/*
 * Coordinates inserting, rebuilding and editing SVG-based 2D shapes through one lazily created
 * instance. Insertion builds an SVG asset and property set through the factory, adds the item to
 * the scene and opens the drag canvas. The shape then stays pending until OnMouseClick or
 * CancelCreatingShape clears that state. Mouse events go first to SvgDragEvent, which tracks start
 * point, size and center, and then to the insert drag handler; gizmo drags go to a separate
 * handler. Property calls act on the item selected in ShapeModule, while CurrentSelect holds the
 * item last added here.
 */
using NSVGImporter.Data;
using SVGImporter;
using UnityEngine;

namespace PriviZo.ShapeComponent
{
    public class Shape2DManager
    {
        /// <summary>
        /// Building SvgDragEvent here creates its UI canvas at once, so ShapeModule must already
        /// provide its main canvas. The insert drag handler is bound to Camera.main as it exists at
        /// this moment.
        /// </summary>
        private Shape2DManager()
        {
            CurrentSelect = null;
            _shape2Shape2DFactory = new Shape2DFactory();
            _dragEvent = new SvgDragEvent();
            currentdrag = new ShapeDragBase();
            (currentdrag as ShapeDragBase).SetCamera(Camera.main);
            currentGizmosdrag = new SvgDragBase();
        }

        /// <summary>
        ///单例模式
        /// </summary>
        private static Shape2DManager _instance;

        public static Shape2DManager Instance
        {
            get
            {
                // Every access sets Unity's anti-aliasing to 8 samples, not only the first one.
                QualitySettings.antiAliasing = 8;
                return _instance ?? (_instance = new Shape2DManager());
            }
        }

        /// <summary>
        ///当前选中的图形
        /// </summary>
        public ItemShape2D CurrentSelect { get; private set; }

        /// <summary>
        ///是否正在插入图形
        /// </summary>
        /// <returns></returns>
        public bool IsInsert { get; set; }

        /// <summary>
        /// True from the end of InsertShape until OnMouseClick or CancelCreatingShape runs;
        /// CancelCreatingShape does nothing while it is false.
        /// </summary>
        private bool _shapeInitButNotShow;


        /// <summary>
        ///SVG图形位置转化类
        /// </summary>
        public SvgDragEvent DragEvent
        {
            get { return _dragEvent; }
        }

        private bool cammultisel; //多选的时候是否在动 camera
        public bool SupportFillTexture = true;

        /// <summary>
        ///是否正在拖拽中，状态防抖动
        /// </summary>
        private bool _isDrag = false;

        public bool IsDrag
        {
            get { return _isDrag; }
            set { _isDrag = value; }
        }

        /// <summary>
        /// Receives the click and drag calls during insertion, always after SvgDragEvent has
        /// updated its own state.
        /// </summary>
        private readonly IShapeInsertDrag currentdrag; //鼠标拖拽
        private readonly IGizmosDrag currentGizmosdrag; //GIZMOS拖拽

        private readonly SvgDragEvent _dragEvent;

        /// <summary>
        /// SVG图形工厂类
        /// </summary>
        private readonly Shape2DFactory _shape2Shape2DFactory;

        public Shape2DFactory Shape2DFactory
        {
            get { return _shape2Shape2DFactory; }
        }


        /// <summary>
        /// 开始插入图形，初始化相关数据
        /// </summary>
        public GameObject InsertShape(ShapeTypeGroup gGroup, ShapeBasicType type, string svgcontent, Transform parent,
            string name = "DefaultShape")
        {
            // IsInsert stays true only for the duration of this call and is set back to false
            // before returning.
            IsInsert = true;
            DragEvent.ResetSize(); //由于相机的位置改变，需要插入和拖拽之前重算一次原点和边角
            var assets = new SVGAssetNew();
            // The factory result is used below only for Line groups. There it needs the created
            // item's transform, so that setup must come after AddItem.
            var shapeType = Shape2DFactory.FactoryGetInstance(type, gGroup);
            // Line groups pass the extra true flag to RuntimeLoad; every other group uses the
            // default load.
            if (gGroup == ShapeTypeGroup.Line)
                assets.RuntimeLoad(svgcontent, true);
            else assets.RuntimeLoad(svgcontent);

            // For brackets and braces, each top-level path element is marked as not closed before
            // properties are packaged. Elements that are not paths fail the as-cast and are
            // skipped.
            if (ShapeBasicType.leftSquareBracket == type || ShapeBasicType.rightSquareBracket == type ||
                ShapeBasicType.leftBrace == type || ShapeBasicType.rightBrace == type ||
                ShapeBasicType.doubleBrace == type || ShapeBasicType.doubleBrace_Big == type)
            {
                for (int i = 0; i < assets.Document.rootElement.elementList.Count; i++)
                {
                    var elem = assets.Document.rootElement.elementList[i] as SVGImporter.Rendering.SVGPathElement;
                    if (elem != null)
                        elem.IsClosedShape = false;
                }
            }

            var ppt = Shape2DFactory.PackageProperty(type, gGroup, assets);
            var idata = new ItemDataShape2D(assets, ppt);
            idata.CurrentShape = type;
            idata.CurrentGroup = gGroup;
            // AddItem also sets CurrentSelect, which the mouse and drag handlers below read
            // without checking it.
            var temGameObj = AddItem(idata, parent, name);
            // Fires the selection-clear callback with false and then activates the drag canvas;
            // the same callback fires again with true near the end of this method.
            DealDragAndClick();
            if (gGroup == ShapeTypeGroup.Line)
            {
                (shapeType as ArrowsLineBaseItem).ParentItem = temGameObj.transform;
                (shapeType as ArrowsLineBaseItem).Initiate();
            }

            DragEvent.ShowCrossCursor();
            IsInsert = false;

            ShapeModuleEvent.OnEditorObjectSelectionClearEventCallBack.Invoke(true);
            _shapeInitButNotShow = true;
            return temGameObj;
        }


        //图形裁剪使用
        public ItemShape2D InsertShapeForCut(Shape shape)
        {
            // Undo recording is switched off while the asset and item data are built and switched
            // back on before returning.
            ShapeModuleEvent.OnUndoRedoCanRecordEventCallBack.Invoke(false);
            var assets = new SVGAssetNew();
            var shapeType = Shape2DFactory.FactoryGetInstance(shape.ShapeType, shape.GroupType);
            if (shape.GroupType == ShapeTypeGroup.Line)
                assets.RuntimeLoad(shape.SvgContent, true);
            else assets.RuntimeLoad(shape.SvgContent);

            var ppt = Shape2DFactory.PackageProperty(shape.ShapeType, shape.GroupType, assets);
            var idata = new ItemDataShape2D(assets, ppt);
            // Create is not called here, and CurrentSelect is left unchanged, unlike in
            // InsertShape.
            var temGameObj = new ItemShape2D(idata);
            ShapeModuleEvent.OnUndoRedoCanRecordEventCallBack.Invoke(true);
            return temGameObj;
        }

        /// <summary>
        /// Rebuilds the runtime shape behind an item restored from saved data. The SVG comes from
        /// the item's stored document, or from the default SVG for its basic type when none was
        /// stored.
        /// </summary>
        public void CreatInstanceForParse(ItemShape2D itemShape2D)
        {
            var idata = itemShape2D.ItemDataShape2D;
            var assets = new SVGAssetNew();
            ShapeBasicType type = idata.CurrentShape;

            if (string.IsNullOrEmpty(idata.SvgDoc))
            {
                string svgcontent = ShapeInfo.Instance.GetShapeSVGData(type);
                if (idata.CurrentGroup == ShapeTypeGroup.Line)
                    assets.RuntimeLoad(svgcontent, true);
                else assets.RuntimeLoad(svgcontent);
            }
            else
            {
                if (idata.CurrentGroup == ShapeTypeGroup.Line)
                    assets.RuntimeLoad(idata.SvgDoc, true);
                else assets.RuntimeLoad(idata.SvgDoc);
            }

            if (ShapeBasicType.leftSquareBracket == type || ShapeBasicType.rightSquareBracket == type ||
                ShapeBasicType.leftBrace == type || ShapeBasicType.rightBrace == type ||
                ShapeBasicType.doubleBrace == type || ShapeBasicType.doubleBrace_Big == type)
            {
                for (int i = 0; i < assets.Document.rootElement.elementList.Count; i++)
                {
                    var elem = assets.Document.rootElement.elementList[i] as SVGImporter.Rendering.SVGPathElement;
                    if (elem != null)
                        elem.IsClosedShape = false;
                }
            }

            var shapeType = Shape2DFactory.FactoryGetInstance(idata.CurrentShape, idata.CurrentGroup);

            var ppt = Shape2DFactory.PackageProperty(idata.CurrentShape, idata.CurrentGroup, assets);
            // Saved line and fill data replace the defaults that PackageProperty produced, so a
            // restored item keeps its stroke and fill. Each one is copied only when both the
            // property and the saved data exist.
            if (ppt.LineStyleProperty != null && idata.LineData != null)
                ppt.LineStyleProperty.LineData = idata.LineData;
            if (ppt.FillProperty != null && idata.FillData != null)
                ppt.FillProperty.FillData = idata.FillData;
            // The property and asset are attached to the type object after it is assigned to the
            // item, so these assignments must stay in this order.
            itemShape2D.CurrentType = shapeType;
            itemShape2D.CurrentType.Property = ppt;
            itemShape2D.CurrentType.SvgAssets = assets;
            // For lines, ByParseFlag is set before Initiate; this is the one step that differs
            // from the insertion path.
            if (idata.CurrentGroup == ShapeTypeGroup.Line)
            {
                (shapeType as ArrowsLineBaseItem).ParentItem = itemShape2D.Root.transform;
                (shapeType as ArrowsLineBaseItem).ByParseFlag = true;
                (shapeType as ArrowsLineBaseItem).Initiate();
            }
        }

        /// <summary>
        /// 将svg内容add到当前场景，返回 svg图形数据类
        /// </summary>
        private GameObject AddItem(ItemDataShape2D temData, Transform parent, string name = "DefaultShape")
        {
            GameObject rootgb;
            // When a host registers AddItemFunc, creation is handed to it and the resulting item
            // is found again through ShapeItemManager. The name argument is not applied on this
            // path.
            if (ShapeModuleEvent.AddItemFunc != null)
            {
                rootgb = ShapeModuleEvent.AddItemFunc.Invoke(temData, parent);
                CurrentSelect = ShapeItemManager.Instance.GetItemShape(rootgb);
                return rootgb;
            }

            // Otherwise the item is built and created here, under the parent's GameObject or with
            // null when there is no parent, and its root is renamed.
            var tmpitem = new ItemShape2D(temData);
            tmpitem.Create(parent == null ? null : parent.gameObject);
            tmpitem.Root.name = name;
            CurrentSelect = tmpitem;

            return tmpitem.Root;
        }

        /// <summary>
        /// 处理拖拽和点击事件
        /// </summary>
        private void DealDragAndClick()
        {
            ShapeModuleEvent.OnEditorObjectSelectionClearEventCallBack.Invoke(false);
            DragEvent.StartDragOrClick(true);
        }


        /// <summary>
        /// 对外暴露的API，获取当前图形内容的属性
        /// </summary>
        /// <returns></returns>
        public Shape2DProperty GetProperty()
        {
            // Reads the selection from ShapeModule, which can differ from CurrentSelect. Returns
            // the result of Clone on that item's property, or null when nothing is selected.
            var temCurrentSelect = ShapeModule.Instance.CurrentSelectedItemInstance;
            if (temCurrentSelect != null)
            {
                return temCurrentSelect.CurrentType.Property.Clone();
            }

            return null;
        }

        public void SetProperty(Shape2DProperty data, bool needRecord = true, int shapeStyleId = -1)
        {
            // Passes the data, the style id (-1 by default) and the record flag to the selected
            // item; nothing happens when no item is selected.
            var temCurrentSelect = ShapeModule.Instance.CurrentSelectedItemInstance;
            if (temCurrentSelect != null)
            {
                temCurrentSelect.OnUpdateProperty(data, shapeStyleId, needRecord);
            }
        }

        public void ChangeShapeType(string svgcontent, ShapeBasicType shapetype)
        {
            var temCurrentSelect = ShapeModule.Instance.CurrentSelectedItemInstance;
            if (temCurrentSelect != null)
            {
                // Replaces the selected item's SVG and basic type, passing true for both trailing
                // flags.
                temCurrentSelect.OnUpdateSvgFile(svgcontent, shapetype, true, true);
            }
        }


        /// <summary>
        /// 对外暴露的API，刷新图像属性
        /// </summary>
        public void Brush(Shape2DProperty data)
        {
            // Relies on SetProperty's defaults: needRecord is true and the style id is -1.
            SetProperty(data);
        }


        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="insertpoint"></param>
        public void OnMouseClick(Vector3 insertpoint)
        {
            // The order is: the insert handler takes the click, the item refreshes, the selection
            // is activated, the drag canvas closes, listeners are told, and the pending flag is
            // cleared before GenerateComplete runs. CurrentSelect is used without a check, so
            // InsertShape must have run first.
            currentdrag.OnMouseClick(insertpoint);
            CurrentSelect.Fresh(true);
            ShapeModuleEvent.OnEditorObjectSelectionActive();
            DragEvent.StartDragOrClick(false);
            ShapeModuleEvent.OnMouseClickEventCallBack.Invoke(CurrentSelect, insertpoint);
            _shapeInitButNotShow = false;
            CurrentSelect.GenerateComplete();
        }


        /// <summary>
        /// 拖拽开始
        /// </summary>
        /// <param name="startpoint"></param>
        public void OnBeginDrag(Vector3 startpoint)
        {
            // Listeners are told about the drag before SvgDragEvent records the start point and
            // the insert handler begins.
            ShapeModuleEvent.OnBeginDragEventCallBack.Invoke(CurrentSelect, startpoint);

            DragEvent.OnBeginDrag(startpoint);
            currentdrag.OnBeginDrag(startpoint);
        }

        public void OnEndDrag()
        {
            // SvgDragEvent resets its start point and size before the insert handler ends. The
            // item syncs its data before the end callback, and GenerateComplete runs last.
            DragEvent.OnEndDrag();
            currentdrag.OnEndDrag();
            ShapeModuleEvent.OnEndDragEventClearSelectionCallBack.Invoke();
            CurrentSelect.SyncData();
            ShapeModuleEvent.OnEndDragEventCallBack.Invoke(CurrentSelect);
            CurrentSelect.GenerateComplete();
        }


        /// <summary>
        /// 拖拽中
        /// </summary>
        /// <param name="endPoint"></param>
        public void OnDrag(Vector3 endPoint)
        {
            // Unlike the other mouse handlers, this one logs a missing selection and ignores the
            // drag step.
            if (CurrentSelect == null)
            {
                Debug.LogError("CurrentSelect: is null");
                return;
            }

            // Size, direction and center are recomputed from the start point first, so the insert
            // handler sees the current values.
            _dragEvent.CalculateVector2Offset(endPoint);
            currentdrag.OnDrag(endPoint);
        }


        /// <summary>
        /// Gizmos按住某个ball拖动拖动开始
        /// </summary>
        /// <param name="mousePosition"></param>
        public void GizmosDragBegin(Vector3 mousePosition)
        {
            if (currentGizmosdrag != null) currentGizmosdrag.BeginDrag(mousePosition);
        }


        /// <summary>
        /// Gizmos按住某个ball拖动
        /// </summary>
        /// <param name="mousePosition"></param>
        /// <param name="curScaleBallIndex">拖拽方向</param>
        /// <param name="reverseGizmo"></param>
        /// <param name="dragGizmo"></param>
        public void GizmosOnDrag(Vector3 mousePosition, GizmoOpDirection curScaleBallIndex, Vector3 reverseGizmo,
            Vector3 dragGizmo)
        {
            // curScaleBallIndex tells which handle is being dragged; the two gizmo vectors are
            // passed through unchanged.
            if (currentGizmosdrag != null) currentGizmosdrag.OnDrag(mousePosition, curScaleBallIndex, reverseGizmo, dragGizmo);
        }

        public void GizmosOnEndDrag(GizmoOpDirection curScaleBallIndex)
        {
            if (currentGizmosdrag != null) currentGizmosdrag.OnEndDrag(curScaleBallIndex);
        }
        public void CancelCreatingShape()
        {
            // Does nothing unless an insertion is pending. Otherwise it restores the cursor, hides
            // the drag canvas and hands the pending item to the cancel listener.
            if (!_shapeInitButNotShow) return;

            DragEvent.ResetCursor();
            DragEvent.StartDragOrClick(false);

            ShapeModuleEvent.OnCancelCreatingShapeEventCallBack.Invoke(CurrentSelect);

            _shapeInitButNotShow = false;
        }
    }
}
