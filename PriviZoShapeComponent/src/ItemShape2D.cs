/*
 * Wraps one 2D shape item's data record and builds, syncs and restyles the Unity GameObject that
 * shows it. Create builds a root with a RectTransform, SVG rendering components, a collider and a
 * Canvas. If CurrentType is not set, it asks Shape2DManager to assign it, then registers the root
 * with ShapeItemManager, and Fresh pushes CurrentType's property and SVG asset to the
 * SVGComponent. SyncData copies the RectTransform and CurrentType state back into ItemDataShape2D.
 * Style changes clone CurrentType.Property, edit the clone and hand it to OnUpdateProperty, which
 * installs it, redraws and raises record events. Shape changes go through OnUpdateSvgFile, which
 * loads the new SVG into a fresh SVGAssetNew and binds it with ModifyMeshBySvg.
 */
using System;
using UnityEngine;
using NSVGImporter.Data;
using SVGImporter;
using PriviZo.DataProvider.BaseData;
using UnityEngine.Events;
using PriviZo.DataProvider.DataConvert;
using PriviZo.DataProvider.BaseData;
using NSVGImporter.Common;
using SVGImporter.Utils;
using PriviZo.Hyperlink;

namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// Implements IHyperlinkInstance by storing the link on ItemDataShape2D, so the link lives in
    /// the item's data record rather than on the GameObject.
    /// </summary>
    public class ItemShape2D : BaseInstance, IHyperlinkInstance
    {
        /// <summary>
        /// Property in force before the latest recorded change; it is set at the end of creation
        /// and by OnUpdateProperty when needRecord is true, and sent as the old value with the
        /// record event.
        /// </summary>
        [RegardlessAttribute]
        public Shape2DProperty LastProp;
        /// <summary>
        /// Recalculated by InnerShow only when it is not null.
        /// </summary>
        [RegardlessAttribute]
        private ItemShapeBound _bound;
        /// <summary>
        /// Added in CreateShapeCompeleted only for non-formula groups, so it stays null for formula
        /// shapes; InnerShow checks for that before assigning to it.
        /// </summary>
        [RegardlessAttribute]
        private SVGComponent _svgComponent;
        /// <summary>
        /// Set to true by OnGenerateComplete; nothing in this class sets it back to false.
        /// </summary>
        [RegardlessAttribute]
        private bool isGenerateComplete = false;
        /// <summary>
        /// Invoked by OnGenerateComplete, when it is not null, after the completion flag has been
        /// set.
        /// </summary>
        [RegardlessAttribute]
        public UnityAction onGenerateCompleteCallback;

        /// <summary>
        /// Typed view of the base Data. Because the getter uses 'as', it yields null when Data
        /// holds another type.
        /// </summary>
        public ItemDataShape2D ItemDataShape2D
        {
            get { return Data as ItemDataShape2D; }
            set { Data = value; }
        }
        /// <summary>
        /// Holds a reference to the same data object as ItemDataShape2D, not a copy. It therefore
        /// reflects the old shape only until OnUpdateSvgFile overwrites CurrentShape.
        /// </summary>
        private ItemDataShape2D _lastvalue;
        [RegardlessAttribute]
        public IItemShape CurrentType { get; set; }
        /// <summary>
        /// The getter returns a clone, so callers can edit the result without touching the live
        /// property. The setter replaces the live property only when CurrentType exists.
        /// </summary>
        [RegardlessAttribute]
        public Shape2DProperty ModifyProperty
        {
            get { return CurrentType.Property.Clone(); }
            set
            {
                if (CurrentType != null)
                    CurrentType.Property = value;
            }
        }
        /// <summary>
        /// Width and Height read and write straight through to ItemDataShape2D and never touch the
        /// RectTransform; SyncData copies the rect size into them.
        /// </summary>
        public float Width
        {
            get
            {
                return ItemDataShape2D.Width;
            }
            set
            {
                ItemDataShape2D.Width = value;
            }
        }
        public float Height
        {
            get
            {
                return ItemDataShape2D.Height;
            }
            set
            {
                ItemDataShape2D.Height = value;
            }
        }
        private ItemDataShape2D LastValue
        {
            get
            {
                return _lastvalue;
            }
            set
            {
                _lastvalue = value;
            }
        }
        /// <summary>
        /// Style id before the latest recorded property change, -1 until one happens; it is sent
        /// together with the record event.
        /// </summary>
        public int lastshapeStyleIdold = -1;

        /// <summary>
        /// Constructor, cache data
        /// </summary>
        /// <param name="data">item data</param>
        public ItemShape2D(ItemDataShape2D data)
        {
            Data = data;
        }
        /// <summary>
        /// Copies the interface's fields into a new ItemDataShape2D, mapping ShapeType to
        /// CurrentShape and ShapeFillData and ShapeLineData to the fill and line data.
        /// </summary>
        public ItemShape2D(IItemDataShape2D data)
        {
            ItemDataShape2D itemDataShape2D = new ItemDataShape2D
            {
                Position = data.Position,
                Rotation = data.Rotation,
                Scale = data.Scale,
                Height = data.Height,
                Width = data.Width,
                CurrentShape = data.ShapeType,
                FillData = data.ShapeFillData,
                LineData = data.ShapeLineData
            };
            // CurrentGroup is derived here from the shape type. CreateShapeCompeleted and most
            // style methods branch on whether the group is FormulaGroup, so it must be set before
            // Create.
            itemDataShape2D.CurrentGroup = ShapeInfo.Instance.GetShapeGroup(itemDataShape2D.CurrentShape);
            Data = itemDataShape2D;
        }
        /// <summary>
        /// Destroy data, resource
        /// </summary>
        public override void Destroy()
        {
            // The base cleanup runs first; the root is then unregistered from ShapeItemManager
            // before Unity destroys it, so the manager drops its entry for this object.
            base.Destroy();

            // Resource cleanup
            if (Root != null)
            {
                ShapeItemManager.Instance.RemoveItemShape(Root);
                UnityEngine.Object.Destroy(Root);
            }
        }
        /// <summary>
        /// Create the shape object under the given parent
        /// </summary>
        /// <param name="parent">GameObject parent object</param>
        public override void Create(GameObject parent)
        {
            // A null parent only logs a warning. Creation continues and the root is left without a
            // parent.
            if (parent == null)
            {
                Debug.LogWarning("shape parent can't be null");
            }
            base.Create(parent);
            GameObject go = null;
            // The root is built only once. A repeat call with an existing Root only reapplies
            // PatchMat and raises the creation event with a null GameObject.
            if (Root == null)
            {
                Root = OnCreateModel();

                // Passing false for worldPositionStays makes the local position, rotation and
                // scale set below relative to the parent.
                if (parent != null)
                    Root.transform.SetParent(parent.transform, false);

                Root.name = "Shape=" + this.Data.Id;
                Root.transform.localPosition = this.ItemDataShape2D.Position;
                Root.transform.localRotation = Quaternion.Euler(this.ItemDataShape2D.Rotation);
                Root.transform.localScale = ItemDataShape2D.LocalScale;

                // Activated only when the item is created
                Root.SetActive(true);

                // Runs after the root is named and placed and before it is registered, so
                // ShapeItemManager receives a root whose components are already attached.
                CreateShapeCompeleted();
                ShapeItemManager.Instance.AddItemShape(Root, this);

                go = Root;
            }
            // Runs on every Create call, including repeat calls where Root already existed.
            PatchMat();
            ShapeModuleEvent.OnCreateShapeGameObjectEventCallBack(go);
        }
        /// <summary>
        /// Attaches the rendering, layout and collision components to a new root and binds
        /// CurrentType to them; it does nothing without a root.
        /// </summary>
        private void CreateShapeCompeleted()
        {
            if (Root == null)
            {
                return;
            }

            // Adding a RectTransform replaces the new GameObject's plain Transform, which lets
            // later code cast Root.transform to RectTransform.
            RectTransform rectTransform = Root.AddComponent<RectTransform>();
            if (!string.IsNullOrEmpty(ShapeModule.Instance.ItemShapeTag))
            {
                Root.tag = ShapeModule.Instance.ItemShapeTag;
            }

            // Formula-group shapes get no SVGComponent at all.
            if (ItemDataShape2D.CurrentGroup !=
                ShapeTypeGroup.FormulaGroup)
            {
                _svgComponent = Root.AddComponent<SVGComponent>();
                // With fill-texture support, three parts are added through SVGComponent.Add: a
                // content part, a stroke at z -0.05 and a second stroke at z +0.05.
                if (Shape2DManager.Instance.SupportFillTexture)
                {
                    _svgComponent.Add<SVGImageContent>().name = "Content";
                    SVGImageStroke strokeComponent = _svgComponent.Add<SVGImageStroke>();
                    strokeComponent.name = "StrokeFront";
                    strokeComponent.transform.localPosition = new Vector3(0, 0, -0.05f);
                    SVGImageStroke strokeComponent2 = _svgComponent.Add<SVGImageStroke>();
                    strokeComponent2.name = "StrokeBack";
                    strokeComponent2.transform.localPosition = new Vector3(0, 0, 0.05f);
                }
                else
                {
                    // Without fill-texture support, a single SVGImage on the root itself is
                    // registered as the component's only renderer.
                    SVGImage renderer = Root.AddComponent<SVGImage>();
                    _svgComponent.listRenderer.Add(renderer);
                }
            }
            // Provisional size in which a zero dimension becomes 1; for example, Width 0 and
            // Height 40 gives 1x40. The size is set again further down, from either the insert
            // vector or Width and Height.
            rectTransform.sizeDelta = new Vector2(Width == 0 ? 1 : Width, Height == 0 ? 1 : Height);
            Root.AddComponent<BoxCollider>();
            Root.AddComponent<ItemBounds>();
            // The Normal channel makes the canvas pass vertex normals through to shaders.
            var canvas = Root.AddComponent<Canvas>();
            canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.Normal;

            // Asks Shape2DManager to create a CurrentType for this item when none is assigned; the
            // lines below use CurrentType without a null check.
            if (CurrentType == null)
                Shape2DManager.Instance.CreatInstanceForParse(this);

            // For arrow or line items outside insert mode, the code reads LineObj.isStatic. If
            // that read throws any exception, CreatInstanceForParse runs a second time.
            if (CurrentType is ArrowsLineBaseItem && !Shape2DManager.Instance.IsInsert)
            {
                ArrowsLineBaseItem arbase = CurrentType as ArrowsLineBaseItem;
                try
                {
                    bool isStatic = arbase.LineObj.isStatic;
                }
                catch (Exception)
                {
                    Shape2DManager.Instance.CreatInstanceForParse(this);
                }
            }
            // Binds CurrentType's SVG assets to this item's component, which is null for formula
            // shapes.
            CurrentType.SvgAssets.SvgComponent = _svgComponent;
            // In insert mode, the size comes from CurrentVector2 times 100; for example, (2, 0.5)
            // gives 200x50. The method then returns before the position, Fresh and LastProp steps
            // run.
            if (Shape2DManager.Instance.IsInsert)
            {
                rectTransform.sizeDelta = new Vector2(ItemDataShape2D.CurrentVector2.x * 100, ItemDataShape2D.CurrentVector2.y * 100);
                return;
            }
            // Outside insert mode, the position and exact size come from the data record. Fresh
            // then draws the shape, and LastProp records the starting property.
            rectTransform.transform.localPosition = this.ItemDataShape2D.Position;
            rectTransform.sizeDelta = new Vector2(Width, Height);
            Fresh();
            LastProp = CurrentType.Property;
        }

        private GameObject OnCreateModel()
        {
            return new GameObject();
        }

        /// <summary>
        ///  Refresh data
        /// </summary>
        public override void SyncData()
        {
            // Copies the live RectTransform back into the data, then the line data, fill data and
            // SVG text from CurrentType, and finally calls base.SyncData. It does nothing when the
            // root or its RectTransform is missing.
            if (Root == null)
            {
                return;
            }
            RectTransform rectTransform = Root.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                return;
            }
            // Position, rotation and scale are read as local values, matching how Create applied
            // them to the root.
            this.ItemDataShape2D.Position = rectTransform.localPosition;
            this.ItemDataShape2D.Rotation = rectTransform.localRotation.eulerAngles;
            this.ItemDataShape2D.Scale = rectTransform.localScale;
            Width = rectTransform.rect.width;
            Height = rectTransform.rect.height;

            if (CurrentType != null)
            {
                if (CurrentType.Property != null)
                {
                    if (CurrentType.Property.LineStyleProperty != null)
                    {
                        // Line and fill data are copied only when their property objects exist, so
                        // a missing one leaves the stored data as it was.
                        ItemDataShape2D.LineData = CurrentType.Property.LineStyleProperty.LineData;
                    }
                    if (CurrentType.Property.FillProperty != null)
                    {
                        ItemDataShape2D.FillData = CurrentType.Property.FillProperty.FillData;
                    }
                }
                if (CurrentType.SvgAssets != null)
                {
                    // Only SVGAssetNew carries the SVG text, so other asset types leave SvgDoc
                    // unchanged.
                    if (CurrentType.SvgAssets is SVGAssetNew)
                    {
                        ItemDataShape2D.SvgDoc = (CurrentType.SvgAssets as SVGAssetNew).SvgFile;
                    }
                }
            }
            ItemDataShape2D.Width = rectTransform.rect.width;
            ItemDataShape2D.Height = rectTransform.rect.height;
            ItemDataShape2D.Scale = rectTransform.localScale;
            // Stores the size in units of 100; for example, a 200x50 rect gives (2, 0.5). Insert
            // mode in CreateShapeCompeleted multiplies these values back by 100.
            ItemDataShape2D.CurrentVector2 = new Vector2(Width / 100, Height / 100);

            base.SyncData();
        }
        /// <summary>
        /// Refresh display
        /// </summary>
        public void Fresh(bool needCaptureShot = true)
        {
            // CurrentType refreshes first, so InnerShow hands the updated property and asset to
            // the component. The capture-shot event is raised only when needCaptureShot is true.
            CurrentType.Fresh();
            InnerShow();
            if (needCaptureShot)
                ShapeModuleEvent.OnShapeCaptureShotCallBack();
        }
        #region Internal logic
        private void PatchMat()
        {
            // No clipping is supported
            if (this.CurrentType is ArrowsLineBaseItem)
            {
                // For arrow and line items, every SVGImage under the root, including inactive
                // ones, gets SVGAtlas's transparentGradientAntialiased material. Other shape types
                // are left as they are.
                var images = Root?.GetComponentsInChildren<SVGImage>(true);
                if (images != null)
                {
                    Material mat = SVGAtlas.Instance.transparentGradientAntialiased;
                    for (int i = 0; i < images.Length; i++)
                    {
                        var image = images[i];
                        if (image != null)
                            image.material = mat;
                    }
                }
            }
        }
        /// <summary>
        /// Installs a newly loaded asset on CurrentType and its line property, and on the fill
        /// property and component only for non-formula shapes. It then redraws with a capture shot
        /// and raises the edit-UI and mesh refresh events.
        /// </summary>
        private void ModifyMeshBySvg(SVGAssetNew temnew)
        {
            CurrentType.SvgAssets = temnew;
            CurrentType.Property.LineStyleProperty.SvgAsset = temnew;
            if (ItemDataShape2D.CurrentGroup !=
                ShapeTypeGroup.FormulaGroup)
            {
                CurrentType.Property.FillProperty.SvgAsset = temnew;
                CurrentType.SvgAssets.SvgComponent = _svgComponent;
            }
            Fresh(true);
            ShapeModuleEvent.OnRefreshShapeEditRelatedUIEventCallBack(this);
            ShapeModuleEvent.OnRefreshSvgMesh(Root);
        }
        /// <summary>
        /// Raises the change-SVG record event with LastValue and the new SVG text. OnUpdateSvgFile
        /// calls this before it overwrites CurrentShape, so the event still sees the old shape.
        /// </summary>
        private void ChangeSvg(string svgcontent, ShapeBasicType shapetype)
        {
            var result = (CurrentType.SvgAssets as SVGAssetNew).SvgFile;
            ShapeModuleEvent.OnRecodeChangeSvgOperationEventCallBack(Root, shapetype, LastValue, svgcontent);
        }
        /// <summary>
        /// Returns early unless the assets are an SVGAssetNew. Otherwise it pushes the property and
        /// vector graphics to the component, when one exists, and recalculates the bound.
        /// </summary>
        private void InnerShow()
        {
            SVGAssetNew assets = CurrentType.SvgAssets as SVGAssetNew;
            if (assets == null)
            {
                return;
            }
            if (_svgComponent != null)
            {
                _svgComponent.Shape2DProperty = CurrentType.Property;
                _svgComponent.VectorGraphics = assets.SvgAsset;
            }
            if (_bound != null)
            {
                _bound.ReCalculateBound();
            }
        }

        /// <summary>
        /// Replaces the shape's SVG in several steps: it syncs the data, adjusts scale for
        /// formula-shape transitions when isChanged is true, optionally records the change, loads
        /// the SVG into a fresh SVGAssetNew and installs it. It returns at once when there is no
        /// root.
        /// </summary>
        public void OnUpdateSvgFile(string svgcontent, ShapeBasicType shapetype, bool needrecode, bool isChanged)
        {
            if (Root == null)
            {
                return;
            }
            // refresh date
            SyncData();
            // LastValue is the same object as the data, so its CurrentShape is the old shape only
            // until it is overwritten further down.
            LastValue = this.ItemDataShape2D;
            if (isChanged)
            {
                if (IsFormulaShape(LastValue.CurrentShape))//The graphic type can be formula type, it is necessary to restore the scale before changing the SVG file content.
                {
                    UnDealChangeShapeType(LastValue.CurrentShape);
                    if (IsFormulaShape(shapetype))
                    {
                        DealChangeShapeType(shapetype);
                    }
                }
                else if (IsFormulaShape(shapetype))//If the new picture type is formula type, you need to scale the size before changing the SVG file content.
                {
                    DealChangeShapeType(shapetype);
                }
            }
            // A second sync captures any size or scale changes made above, before the record event
            // reads the data.
            if (needrecode)
            {
                SyncData();
                ChangeSvg(svgcontent, shapetype);
            }
            // Refresh svg content
            SVGAssetNew temnew = new SVGAssetNew();

            // CreateShapeCompeleted added a RectTransform, so this cast normally succeeds. If it
            // fails, the method stops before any SVG is loaded.
            RectTransform rt = Root.transform as RectTransform;
            if (rt == null)
                return;
            // Default scale is the size in units of 100, with a floor of 1 on each axis; for
            // example, a 250x40 rect gives (2.5, 1).
            float max_scale_wiidth = (rt.sizeDelta.x / 100) > 1 ? (rt.sizeDelta.x / 100) : 1;
            float max_scale_height = (rt.sizeDelta.y / 100) > 1 ? (rt.sizeDelta.y / 100) : 1;
            temnew.Defaultscare = new Vector2(max_scale_wiidth, max_scale_height);
            this.ItemDataShape2D.CurrentShape = shapetype;
            this.ItemDataShape2D.SvgDoc = svgcontent;
            // Formula-group shapes load with RuntimeLoad's second argument set to true and all
            // other shapes with false.
            if (this.ItemDataShape2D.CurrentGroup == ShapeTypeGroup.FormulaGroup)
            {
                temnew.RuntimeLoad(svgcontent, true);
            }
            else
            {
                temnew.RuntimeLoad(svgcontent, false);
            }

            // For the bracket and brace types, including both double-brace types, each path
            // element directly under the loaded document's root element is marked as not closed.
            if (ShapeBasicType.leftSquareBracket == shapetype || ShapeBasicType.rightSquareBracket == shapetype || ShapeBasicType.leftBrace == shapetype || ShapeBasicType.rightBrace == shapetype || ShapeBasicType.doubleBrace == shapetype || ShapeBasicType.doubleBrace_Big == shapetype)
            {
                for (int i = 0; i < temnew.Document.rootElement.elementList.Count; i++)
                {
                    SVGImporter.Rendering.SVGPathElement pathElement = (temnew.Document.rootElement.elementList[i] as SVGImporter.Rendering.SVGPathElement);
                    if (null != pathElement)
                    {
                        pathElement.IsClosedShape = false;
                    }
                }
            }
            // The raw SVG text is stored on the asset so that SyncData can later copy it back into
            // SvgDoc.
            temnew.SvgFile = svgcontent;
            ModifyMeshBySvg(temnew);
        }
        /// <summary>
        /// Whether it is a formula type
        /// </summary>
        /// <param name="shapetype"></param>
        /// <returns></returns>
        private bool IsFormulaShape(ShapeBasicType shapetype)
        {
            // Returns true for the six sign types and the four brace and square-bracket types.
            // doubleBrace and doubleBrace_Big are not counted as formula shapes.
            if (shapetype == ShapeBasicType.equalSign
                || shapetype == ShapeBasicType.divisionSign
                || shapetype == ShapeBasicType.minus
                || shapetype == ShapeBasicType.unequalSign
                || shapetype == ShapeBasicType.plusSign
                || shapetype == ShapeBasicType.productSign
                || shapetype == ShapeBasicType.leftBrace
                || shapetype == ShapeBasicType.rightBrace
                || shapetype == ShapeBasicType.leftSquareBracket
                || shapetype == ShapeBasicType.rightSquareBracket)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        ///Before changing the graphic content, change the scaling ratio of the head or tail (the scaling ratio changes the parameter scale)
        /// </summary>
        /// <param name="shapetype"></param>
        private void UnDealChangeShapeType(ShapeBasicType shapetype)
        {
            // Sign types are left unchanged. Braces and square brackets have their localScale
            // reset to 1 while their size is kept. Any other type bakes its scale into sizeDelta;
            // for example, 100x50 at scale (2, 3) becomes 200x150 at scale 1, which keeps the
            // on-screen size.
            if (Root == null)
            {
                return;
            }
            RectTransform rectTransform = Root.GetComponent<RectTransform>();
            if (shapetype != ShapeBasicType.equalSign
               && shapetype != ShapeBasicType.divisionSign
                && shapetype != ShapeBasicType.minus
               && shapetype != ShapeBasicType.unequalSign
               && shapetype != ShapeBasicType.plusSign
               && shapetype != ShapeBasicType.productSign)
            {
                if (shapetype == ShapeBasicType.leftBrace || shapetype == ShapeBasicType.rightBrace)
                {
                    rectTransform.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (shapetype == ShapeBasicType.leftSquareBracket || shapetype == ShapeBasicType.rightSquareBracket)
                {
                    rectTransform.transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    Vector3 scale = rectTransform.transform.localScale;
                    rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x * scale.x, rectTransform.sizeDelta.y * scale.y);
                    rectTransform.transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }
        /// <summary>
        ///After changing the graph content, change the size (size change content content), and then zoom the split.
        /// </summary>
        /// <param name="shapetype"></param>
        private void DealChangeShapeType(ShapeBasicType shapetype)
        {
            // Bakes the scale into the size, using the same arithmetic as UnDealChangeShapeType,
            // only for types outside the ten formula types; formula types are left unchanged.
            if (Root == null)
            {
                return;
            }
            RectTransform rectTransform = Root.GetComponent<RectTransform>();
            if (shapetype != ShapeBasicType.equalSign
                && shapetype != ShapeBasicType.divisionSign
                && shapetype != ShapeBasicType.minus
                && shapetype != ShapeBasicType.unequalSign
                && shapetype != ShapeBasicType.plusSign
                && shapetype != ShapeBasicType.productSign
                && shapetype != ShapeBasicType.leftBrace
                && shapetype != ShapeBasicType.rightBrace
                && shapetype != ShapeBasicType.leftSquareBracket
                && shapetype != ShapeBasicType.rightSquareBracket)
            {
                Vector3 scale = rectTransform.transform.localScale;
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x * scale.x, rectTransform.sizeDelta.y * scale.y);
                rectTransform.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        /// <summary>
        /// Applies a new property to the shape. When needRecord is true, it first saves the old
        /// property and style id and stores shapid. It then installs prop, rebinds the SVG assets
        /// to the line property (and the fill property for non-formula shapes), redraws and
        /// refreshes the edit UI. When needRecord is true, it finally raises the record event with
        /// the old and new values.
        /// </summary>
        public void OnUpdateProperty(Shape2DProperty prop, int shapid, bool needRecord = true, bool needCaptureSnap = true)
        {
            if (needRecord)
            {
                LastProp = CurrentType.Property;
                lastshapeStyleIdold = this.ItemDataShape2D.shapeStyleId;
                // Every style method in this class passes -1, so any of them clears the stored
                // style id when it records.
                this.ItemDataShape2D.shapeStyleId = shapid;
            }
            ModifyProperty = prop;
            // Rebinding is needed because the incoming property is a clone whose asset references
            // may not point at the current SVG assets.
            CurrentType.Property.LineStyleProperty.SvgAsset = CurrentType.SvgAssets;
            if (ItemDataShape2D.CurrentGroup !=
                ShapeTypeGroup.FormulaGroup)
            {
                CurrentType.Property.FillProperty.SvgAsset = CurrentType.SvgAssets;
            }
            Fresh(needCaptureSnap);
            ShapeModuleEvent.OnRefreshShapeEditRelatedUIEventCallBack(this);
            if (needRecord)
                ShapeModuleEvent.OnRecodeOperationEventCallBack(Root, LastProp, CurrentType.Property, lastshapeStyleIdold);
        }
        internal void GenerateComplete()
        {
            OnGenerateComplete();
        }

        /// <summary>
        /// Sets the completion flag before invoking the callback, so a callback that checks the
        /// flag sees it already set.
        /// </summary>
        protected void OnGenerateComplete()
        {
            isGenerateComplete = true;
            if (onGenerateCompleteCallback != null)
            {
                onGenerateCompleteCallback();
            }
        }
        #endregion
        #region IHyperlinkInstance

        public void SetHyperlinkData(IHyperlinkData hyperlinkData)
        {
            ItemDataShape2D.Hyperlink = hyperlinkData;
        }

        public IHyperlinkData GetHyperlinkData()
        {
            return ItemDataShape2D.Hyperlink;
        }

        public IHyperlinkCopyData GetCopyHyperlinkData()
        {
            // Returns null unless the link is a file link with a non-empty path or a URL link with
            // a non-empty URL. Other link types leave targetValue empty.
            HyperlinkCopyData result = null;
            string targetValue = string.Empty;
            IHyperlinkData hyperlinkData = ItemDataShape2D.Hyperlink;
            if (hyperlinkData is HyperlinkOpenFileData)
            {
                targetValue = (hyperlinkData as HyperlinkOpenFileData).FilePath;
            }
            else if (hyperlinkData is HyperlinkOpenURLData)
            {
                targetValue = (hyperlinkData as HyperlinkOpenURLData).Url;
            }

            if (!string.IsNullOrEmpty(targetValue))
                result = new HyperlinkCopyData(hyperlinkData, targetValue);

            return result;
        }

        public void DeleteHyperlink()
        {
            ItemDataShape2D.Hyperlink= null;
        }

        /// <summary>
        /// Always true for shapes.
        /// </summary>
        public bool CanSetHyperlink
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region|Public methods

        public void ChangeShape(ShapeBasicType shapeType)
        {
            ShapeBasicType currentShape = ItemDataShape2D.CurrentShape;
            // Line-like types (none, line, arrow and doubleArrow) can neither be changed from nor
            // changed to. Each direction logs an error and returns without changes.
            if (currentShape == ShapeBasicType.none
                || currentShape == ShapeBasicType.line
                || currentShape == ShapeBasicType.arrow
                || currentShape == ShapeBasicType.doubleArrow)
            {
                Debug.LogError("线条类型不支持修改形状");
                return;
            }
            if (shapeType == ShapeBasicType.none
                || shapeType == ShapeBasicType.line
                || shapeType == ShapeBasicType.arrow
                || shapeType == ShapeBasicType.doubleArrow)
            {
                Debug.LogError("其他类型形状不支持修改线条形状");
                return;
            }
            // Looks up the target shape's SVG text and runs the full update, with recording and
            // formula-scale handling both enabled.
            string svgData = ShapeInfo.Instance.GetShapeSVGData(shapeType);
            OnUpdateSvgFile(svgData, shapeType, true, true);
        }

        public void ChangeFillType(FillType fillType)
        {
            // Formula-group shapes have no fill binding, so the request logs an error and is
            // refused.
            if (ItemDataShape2D.CurrentGroup == ShapeTypeGroup.FormulaGroup)
            {
                Debug.LogError("线条类型不支持更改填充类型");
                return;
            }
            // An unchanged fill type returns early, so no operation is recorded.
            if (CurrentType.Property.FillProperty.FillData.FillType == fillType)
            {
                return;
            }
            // Editing a clone leaves the live property untouched until OnUpdateProperty installs
            // the new one, which lets LastProp capture the state before the change.
            Shape2DProperty prop = CurrentType.Property.Clone();
            prop.FillProperty.FillData.FillType = fillType;
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeFillStyle(ShapeStylePropertyData shapeStylePropertyData)
        {
            Shape2DProperty prop = CurrentType.Property.Clone();
            // A line style sets the outline fields and switches the fill off when a fill exists. A
            // fill style sets a solid fill plus the same outline fields. outlineType is used both
            // as a dash id and as a DashedLineType value, so the two must share the same
            // numbering.
            if (shapeStylePropertyData.isLine)
            {
                prop.LineStyleProperty.LineData.PropertyLineType = SVGImporter.Data.PropertyLineType.Solid;
                prop.LineStyleProperty.LineData.Width = shapeStylePropertyData.outlineWidth;
                prop.LineStyleProperty.LineData.Opacity = shapeStylePropertyData.outlineOpacity;
                prop.LineStyleProperty.LineData.Color = new SVGColor(shapeStylePropertyData.outlineColor);
                prop.LineStyleProperty.LineData.DashedArray = GetDashArray(shapeStylePropertyData.outlineType);
                prop.LineStyleProperty.LineData.DashedType = (SVGImporter.Data.DashedLineType)shapeStylePropertyData.outlineType;
                if (prop.FillProperty != null && prop.FillProperty.FillData != null)
                {
                    prop.FillProperty.FillData.FillType = FillType.None;
                }
            }
            else
            {
                prop.FillProperty.FillData.FillType = FillType.Solid;
                prop.FillProperty.FillData.SvgColor = new SVGColor(shapeStylePropertyData.fillColor);
                prop.FillProperty.FillData.Opacity = shapeStylePropertyData.fillOpacity;
                prop.LineStyleProperty.LineData.PropertyLineType = SVGImporter.Data.PropertyLineType.Solid;
                prop.LineStyleProperty.LineData.Width = shapeStylePropertyData.outlineWidth;
                prop.LineStyleProperty.LineData.Opacity = shapeStylePropertyData.outlineOpacity;
                prop.LineStyleProperty.LineData.Color = new SVGColor(shapeStylePropertyData.outlineColor);
                prop.LineStyleProperty.LineData.DashedArray = GetDashArray(shapeStylePropertyData.outlineType);
                prop.LineStyleProperty.LineData.DashedType = (SVGImporter.Data.DashedLineType)shapeStylePropertyData.outlineType;
            }
            OnUpdateProperty(prop, -1, true, true);
        }

        private float[] GetDashArray(int id)
        {
            // The first entry with a matching id wins. If nothing matches, the method returns
            // null, and that null is stored as the dash array.
            foreach (DashedLineData dashedLineData in ShapeInfo.Instance.ListDashedLineData)
            {
                if (dashedLineData.id == id)
                {
                    return dashedLineData.DashedArray;
                }
            }
            return null;
        }

        public void ChangeFillColor(string fillColor)
        {
            if (string.IsNullOrEmpty(fillColor))
            {
                Debug.LogError("fillColor is null");
                return;
            }
            // Only hex colour strings pass this check. Setting a fill colour also switches the
            // fill type to Solid.
            if (!SVGColorExtractor.IsHexColor(fillColor))
            {
                Debug.LogError("fillColor 输入格式异常");
                return;
            }
            Shape2DProperty prop = CurrentType.Property.Clone();
            prop.FillProperty.FillData.FillType = FillType.Solid;
            prop.FillProperty.FillData.SvgColor = new SVGColor(fillColor);
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeFillOpacity(float value)
        {
            // Accepts values from 0 to 1 inclusive. Anything else logs an error and leaves the
            // property unchanged.
            if (value < 0 || value > 1)
            {
                Debug.LogError("Opacity value is out of the limit of opacity value");
                return;
            }
            Shape2DProperty prop = CurrentType.Property.Clone();
            prop.FillProperty.FillData.Opacity = value;
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeOutLineType(SVGImporter.Data.PropertyLineType propertyLineType)
        {
            // An unchanged line type returns early, so no operation is recorded.
            if (CurrentType.Property.LineStyleProperty.LineData.PropertyLineType == propertyLineType)
            {
                return;
            }
            Shape2DProperty prop = CurrentType.Property.Clone();
            prop.LineStyleProperty.LineData.PropertyLineType = propertyLineType;
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeOutLineColor(string lineColor)
        {
            if (string.IsNullOrEmpty(lineColor))
            {
                Debug.LogError("lineColor is null");
                return;
            }
            if (!SVGColorExtractor.IsHexColor(lineColor))
            {
                Debug.LogError("lineColor 输入格式异常");
                return;
            }
            Shape2DProperty prop = CurrentType.Property.Clone();
            // Setting an outline colour also makes the outline Solid.
            prop.LineStyleProperty.LineData.PropertyLineType = SVGImporter.Data.PropertyLineType.Solid;
            prop.LineStyleProperty.LineData.Color = new SVGColor(lineColor);
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeOutLineDashedLineType(SVGImporter.Data.DashedLineType dashedLineType)
        {
            Shape2DProperty prop = CurrentType.Property.Clone();
            // If the outline is off, it is first turned on as a solid black line of width 1, so
            // the dash pattern has a visible line to apply to.
            if (prop.LineStyleProperty.LineData.PropertyLineType == SVGImporter.Data.PropertyLineType.None)
            {
                prop.LineStyleProperty.LineData.PropertyLineType = SVGImporter.Data.PropertyLineType.Solid;
                prop.LineStyleProperty.LineData.Color = new SVGColor("#000000");
                prop.LineStyleProperty.LineData.Width = 1;
            }
            float[] dashedArray = DashedLineData.GetDashedArray(dashedLineType);
            prop.LineStyleProperty.LineData.DashedType = dashedLineType;
            prop.LineStyleProperty.LineData.DashedArray = dashedArray;
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeOutLineOpacity(float value)
        {
            if (value < 0 || value > 1)
            {
                Debug.LogError("Opacity value is out of the limit of opacity value");
                return;
            }
            // Same 0 to 1 range rule as ChangeFillOpacity, applied to the outline.
            Shape2DProperty prop = CurrentType.Property.Clone();
            prop.LineStyleProperty.LineData.Opacity = value;
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeOutLineWidth(float lineWidth)
        {
            if (lineWidth < 0)
            {
                Debug.LogError("lineWidth can't be negative num");
                return;
            }
            // Widths above 1000 are clamped; for example, 1500 becomes 1000. Negative widths are
            // rejected earlier.
            if (lineWidth > 1000)
            {
                lineWidth = 1000;
            }
            Shape2DProperty prop = CurrentType.Property.Clone();
            prop.LineStyleProperty.LineData.Width = lineWidth;
            OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeArrowType(ShapeArrowType frontArrowType, ShapeArrowType backArrowType)
        {
            Shape2DProperty prop = CurrentType.Property.Clone();
            // Arrow ends are applied only to formula-group items. For any other group, the clone
            // is discarded and nothing is recorded.
            if (ItemDataShape2D.CurrentGroup == ShapeTypeGroup.FormulaGroup)
            {
                prop.LineStyleProperty.LineData._arrowTypeOfFront = frontArrowType;
                prop.LineStyleProperty.LineData._arrowTypeOfBack = backArrowType;
                OnUpdateProperty(prop, -1, true, true);
            }
        }

        #endregion
    }
}
