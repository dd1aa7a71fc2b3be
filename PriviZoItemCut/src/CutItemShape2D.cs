/*
 * Wraps one 2D shape item: it keeps the item's saved data and builds a Unity GameObject for it
 * with a RectTransform, collider, canvas and SVG renderers, then keeps the object and the data in
 * step. Create makes the root and calls CreateShapeCompeleted, which attaches components and,
 * outside insert mode, calls Fresh; Fresh has CurrentType refresh and InnerShow hand the property
 * and vector graphics to the SVGComponent. SyncData copies transform, size, line and fill data and
 * SVG text back into ItemDataShape2D. OnUpdateSvgFile loads new SVG text into a new SVGAssetNew,
 * and ModifyMeshBySvg wires it into CurrentType and its properties. The Change methods clone
 * CurrentType.Property, edit a field and pass the clone through OnUpdateProperty, which assigns it
 * and redraws.
 */
using BasicOperation;
using CutShapeBasicType = PriviZo.ShapeComponent.ShapeBasicType;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ShapeComponent;
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Data;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PriviZo.ItemCut
{
    public class CutItemShape2D : BaseInstance
    {
        /// <summary>
        /// Property object that was current before the last recorded OnUpdateProperty; also set
        /// after the first Fresh when parsing, so the first change has a baseline.
        /// </summary>
        [Regardless] public Shape2DProperty LastProp;

        //获得数据
        public ItemDataShape2D ItemDataShape2D
        {
            // The "as" cast yields null when Data holds another type, so every member that goes
            // through this property needs Data to be an ItemDataShape2D.
            get { return Data as ItemDataShape2D; }
            set { Data = value; }
        }

        [Regardless] 
        public IItemShape CurrentType { get; set; }

        [Regardless] 
        public Shape2DProperty ModifyProperty { 
            get
            {
                // Returns a clone, so editing the result leaves the shown shape unchanged until it
                // is assigned back; CurrentType must be set before reading.
                return CurrentType.Property.Clone();
            }
            set
            {
                if(CurrentType != null)
                {
                    // Assignment alone does not redraw; OnUpdateProperty follows it with a rebind
                    // of the SVG asset and Fresh.
                    CurrentType.Property = value;
                }
            }
        }

        /// <summary>
        /// When set, InnerShow asks it to recalculate bounds after each redraw.
        /// </summary>
        [Regardless] private ItemShapeBound _bound;

        //图形的宽
        public float Width
        {
            // Reads and writes go straight to the data object, so SyncData's writes here change
            // the stored size.
            get { return ItemDataShape2D.Width; }
            set { ItemDataShape2D.Width = value; }
        }

        //图形的高
        public float Height
        {
            get { return ItemDataShape2D.Height; }
            set { ItemDataShape2D.Height = value; }
        }

        /// <summary>
        /// Only created for non-line groups; for line items it stays null, so InnerShow skips it
        /// and the SVG assets get a null component.
        /// </summary>
        [Regardless] private SVGComponent _svgComponent;

        /// <summary>
        /// Set to true by OnGenerateComplete.
        /// </summary>
        [Regardless] private bool isGenerateComplete;
        [Regardless] public UnityAction onGenerateCompleteCallback;

        //control
        private ItemDataShape2D _lastvalue;
        /// <summary>
        /// OnUpdateSvgFile points this at the same data object after SyncData, so its CurrentShape
        /// still shows the old shape only until that method overwrites CurrentShape.
        /// </summary>
        private ItemDataShape2D LastValue
        {
            get { return _lastvalue; }
            set { _lastvalue = value; }
        }

        /// <summary>
        /// Style id in place before the last recorded OnUpdateProperty; -1 until the first one.
        /// </summary>
        public int lastshapeStyleIdold = -1;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="data"></param>
        public CutItemShape2D(ItemDataShape2D data)
        {
            Data = data;
        }

        /// <summary>
        /// clear解析小程序数据 CutItemShape2D
        /// </summary>
        /// <param name="data"></param>
        public CutItemShape2D(IItemDataShape2D data)
        {
            // The interface data carries no shape group, so the group is looked up from the shape
            // type once the fields are copied.
            ItemDataShape2D datanew = new ItemDataShape2D()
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
            datanew.CurrentGroup = ShapeInfo.Instance.GetShapeGroup(datanew.CurrentShape);

            Data = datanew;
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public override void Destroy()
        {
            // The root is removed from the manager before it is destroyed, so the manager no
            // longer maps a destroyed object to this item.
            base.Destroy();
            if(Root != null)
            {
                CutShapeItemManager.Instance.RemoveItemShape(Root);
                Object.Destroy(Root);
            }
        }

        /// <summary>
        /// 创建Root节点
        /// </summary>
        /// <param name="parent"></param>
        public override void Create(GameObject parent)
        {
            // A null parent is only logged; creation goes on and the root stays at the top of the
            // scene.
            if (parent == null)
            {
                Debug.LogWarning("shape parent can't be null");
            }
            base.Create(parent);
            // The build runs only while Root is null, so a repeated Create only reapplies
            // PatchMat.
            if (Root == null)
            {
                //创建图形
                Root = OnCreateModel();

                if (parent != null)
                {
                    // Passing false keeps local values, so the local position, rotation and scale
                    // set below are relative to the parent.
                    Root.transform.SetParent(parent.transform, false);
                }

                Root.name = $"Shape={Data.Id}";
                Root.transform.localPosition = ItemDataShape2D.Position;
                Root.transform.localRotation = Quaternion.Euler(ItemDataShape2D.Rotation);
                Root.transform.localScale = ItemDataShape2D.LocalScale;

                Root.SetActive(true);


                // Components are added after the transform is placed, and the item is registered
                // with the manager only once it is fully built.
                CreateShapeCompeleted();
                CutShapeItemManager.Instance.AddItemShape(Root, this);
            }

            PatchMat();
        }

        /// <summary>
        /// 创建图形完成，要操作完之后在执行的代码,添加rt 同时添加图形类，判断启动
        /// </summary>
        private void CreateShapeCompeleted()
        {
            if (Root == null)
            {
                return;
            }

            #region inti

            // Adding a RectTransform replaces the GameObject's plain Transform, so Root.transform
            // is this RectTransform; OnUpdateSvgFile relies on that when it casts Root.transform.
            var rt = Root.AddComponent<RectTransform>();
            if (!string.IsNullOrEmpty(CutShapeModule.Instance.ItemShapeTag))
            {
                Root.tag = CutShapeModule.Instance.ItemShapeTag;
            }
            //图形框不需要svgcomponent
            if (ItemDataShape2D.CurrentGroup != ShapeTypeGroup.line)
            {
                // Line-group shapes get no SVGComponent and therefore no SVG renderers.
                _svgComponent = Root.AddComponent<SVGComponent>();
                // With fill-texture support there are three child renderers: content, a front
                // stroke at z -0.05 and a back stroke at z +0.05, so the strokes sit on either
                // side of the content in depth.
                if (Shape2DManager.Instance.SupportFillTexture)
                {
                    //安卓兼容了内容图片
                    _svgComponent.Add<SVGImageContent>().name = "Content";
                    var strokeF = _svgComponent.Add<SVGImageStroke>();
                    strokeF.name = "StrokeFront";
                    strokeF.transform.localPosition = new Vector3(0, 0, -0.05f);
                    var strokeB = _svgComponent.Add<SVGImageStroke>();
                    strokeB.name = "StrokeBack";
                    strokeB.transform.localPosition = new Vector3(0, 0, 0.05f);
                }
                else
                {
                    // Without fill-texture support, a single SVGImage on the root is registered as
                    // the component's only renderer.
                    var svgImage = Root.AddComponent<SVGImage>();
                    _svgComponent.listRenderer.Add(svgImage);
                }
            }

            // A zero side becomes 1 so the first rect is never empty; for example Width 0 and
            // Height 50 give 1×50. Both branches below overwrite this size again.
            rt.sizeDelta = new Vector2(Width == 0 ? 1 : Width, Height == 0 ? 1 : Height);

            Root.AddComponent<BoxCollider>();
            Root.AddComponent<ItemBounds>();
            var rootCanvas = Root.AddComponent<Canvas>();
            // The canvas is asked to supply vertex normals to its shaders.
            rootCanvas.additionalShaderChannels = AdditionalCanvasShaderChannels.Normal;

            //Create init property
            if (CurrentType == null)
            {
                // Everything after this dereferences CurrentType, so it has to be set by this
                // point.
                Shape2DManager.Instance.CreatInstanceForParse(this);
            }

            //幸运json解析线图形报错
            if (CurrentType is ArrowsLineBaseItem && !Shape2DManager.Instance.IsInsert)
            {
                // When parsing, reading LineObj.isStatic serves as a probe: if it throws, for
                // example because LineObj is null or a destroyed Unity object, the shape instance
                // is built again for parsing.
                var tem = CurrentType as ArrowsLineBaseItem;
                try
                {
                    var k =tem.LineObj.isStatic;
                }
                catch (System.Exception)
                {
                    Shape2DManager.Instance.CreatInstanceForParse(this);
                }
                
            }

            // Hands the component, which is null for lines, to the shape's SVG assets so redraws
            // reach the renderers.
            CurrentType.SvgAssets.SvgComponent = _svgComponent;

            #endregion

            #region 解析数据

            //根据类型，选择是否显示svg图形
            if (Shape2DManager.Instance.IsInsert)
            {
                // In insert mode the size comes from CurrentVector2 times 100, the inverse of
                // SyncData; (1.5, 0.8) gives 150×80. Position is not set and nothing is drawn in
                // this branch.
                rt.sizeDelta = new Vector2(ItemDataShape2D.CurrentVector2.x * 100, ItemDataShape2D.CurrentVector2.y * 100);
            }
            else
            {
                // When parsing, the stored position and size are restored before drawing.
                rt.localPosition = ItemDataShape2D.Position;
                rt.sizeDelta = new Vector2(Width, Height);
                Fresh();
                LastProp = CurrentType.Property;
            }

            #endregion
        }

        /// <summary>
        /// 创建模型
        /// </summary>
        private GameObject OnCreateModel()
        {
            // A bare GameObject; CreateShapeCompeleted adds every component.
            return new GameObject();
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        public override void SyncData()
        {
            // Does nothing before Create has built the root or when it lacks a RectTransform.
            if(Root == null)
            {
                return;
            }
            var rt = Root.GetComponent<RectTransform>();
            if (rt == null)
            {
                return;
            }
            // Position, rotation and scale are read from the local transform, matching what Create
            // writes back.
            ItemDataShape2D.Position = rt.localPosition;
            ItemDataShape2D.Rotation = rt.localRotation.eulerAngles;
            ItemDataShape2D.Scale = rt.localScale;
            Width = rt.rect.width;
            Height = rt.rect.height;


            //saveSvginfo时执行此函数
            if (CurrentType != null)
            {
                // Line and fill data are taken from the current property only where those parts
                // exist; otherwise the stored values stay.
                if (CurrentType.Property != null)
                {
                    if(CurrentType.Property.LineStyleProperty != null)
                    {
                        ItemDataShape2D.LineData = CurrentType.Property.LineStyleProperty.LineData;
                    }
                    if(CurrentType.Property.FillProperty != null)
                    {
                        ItemDataShape2D.FillData = CurrentType.Property.FillProperty.FillData;
                    }  
                }
                // SVG text is kept only when the assets are an SVGAssetNew, the type
                // OnUpdateSvgFile builds.
                if (CurrentType.SvgAssets != null && CurrentType.SvgAssets as SVGAssetNew != null)
                {
                    ItemDataShape2D.SvgDoc = (CurrentType.SvgAssets as SVGAssetNew).SvgFile;
                }
            }

            Width = rt.rect.width;
            Height = rt.rect.height;
            ItemDataShape2D.Width = rt.rect.width;
            ItemDataShape2D.Height = rt.rect.height;
            ItemDataShape2D.Scale = rt.localScale;
            // Stores the size in hundreds; a 150×80 rect gives (1.5, 0.8), which insert mode
            // multiplies back by 100.
            ItemDataShape2D.CurrentVector2 = new Vector2(Width / 100, Height / 100);
            base.SyncData();
        }


        /// <summary>
        /// 形状文件内容有改变
        /// </summary>
        public void Fresh(bool needCaptureShot = true)
        {
            // The shape type refreshes its own state first, then InnerShow pushes the result onto
            // the renderer component.
            CurrentType.Fresh();
            InnerShow();
        }


        /// <summary>
        /// 修改文件内容后，路径和图片的阻止颜色改变不能和以前一样问题
        /// </summary>
        private void PatchMat()
        {
            //SVGImporter新版问题
            if (CurrentType is ArrowsLineBaseItem)
            {
                // The null-conditional guards a missing root; inactive children are included, and
                // every SVGImage gets the shared transparent gradient antialiased material.
                SVGImage[] graphicstemp = Root?.GetComponentsInChildren<SVGImage>(true);
                if (graphicstemp != null)
                {
                    Material mat = SVGAtlas.Instance.transparentGradientAntialiased;
                    for (int i = 0; i < graphicstemp.Length; i++)
                    {
                        SVGImage grap = graphicstemp[i];
                        if (grap != null)
                        {
                            grap.material = mat;
                        }
                    }
                }

            }
        }


        private void ModifyMeshBySvg(SVGAssetNew temnew)
        {
            // The new asset replaces the old one in the shape type and its line property so a
            // later OnUpdate writes into the asset that is shown.
            CurrentType.SvgAssets = temnew;
             
            CurrentType.Property.LineStyleProperty.SvgAsset = temnew;

            //需要判断
            if (ItemDataShape2D.CurrentGroup != ShapeTypeGroup.line)
            {
                // Only non-line groups have a fill property and an SVGComponent to bind to the new
                // asset.
                CurrentType.Property.FillProperty.SvgAsset = temnew;
                CurrentType.SvgAssets.SvgComponent = _svgComponent;
            }
              
            Fresh();
        }

        private void ChangeSvg(string svgcontent, CutShapeBasicType shapetype)
        {
            var res = ((CurrentType.SvgAssets as SVGAssetNew).SvgFile);
        }


        /// <summary>
        /// 刷新显示
        /// </summary>
        private void InnerShow()
        {
            // Nothing is shown unless the assets are an SVGAssetNew; for line items the component
            // is null, so only the bounds are recalculated.
            SVGAssetNew temsvg = (CurrentType.SvgAssets as SVGAssetNew);
            if (temsvg == null)
            {
                return;
            }
             
            if (_svgComponent != null)
            {
                _svgComponent.Shape2DProperty = CurrentType.Property;
                _svgComponent.VectorGraphics = temsvg.SvgAsset;
            }
              
            if (_bound != null)
            {
                _bound.ReCalculateBound();
            }
               
        }


        /// <summary>
        /// 更新图形的svg文件
        /// </summary>
        /// <param name="shapetype"></param>
        public void OnUpdateSvgFile(string svgcontent, CutShapeBasicType shapetype,bool needrecode = false, bool isChanged = false)
        {
        
            // Without a root there is no RectTransform to measure, so nothing is loaded.
            if (Root == null)
            {
                return;
            }

            #region 数据保存

            //保存状态
            SyncData();
            // Saves the current transform and style into the data first, so the shape switch
            // starts from the state on screen.
            LastValue = ItemDataShape2D;
            // Formula shapes are the ten listed in IsFormulaShape. DealChangeShapeType takes its
            // empty branch for every formula type, so the only effect here is
            // UnDealChangeShapeType setting the scale to 1 when the old shape is a brace or a
            // square bracket.
            if (isChanged)
            {
                //未改变前是公式类型需要回退
                if (IsFormulaShape(LastValue.CurrentShape))
                {
                    UnDealChangeShapeType(LastValue.CurrentShape);
                    if (IsFormulaShape(shapetype))
                    {
                        DealChangeShapeType(shapetype);
                    }
                }
                else if (IsFormulaShape(shapetype))
                {
                    //深度处理形状拉伸，否则大小不匹配,需要调整大小
                    DealChangeShapeType(shapetype);
                }
            }


            //只在点击图形调整图形大小有用(点击左侧边栏和触发历史记录，不会进入此方法内)
            if (needrecode)
            {
                //保存状态
                SyncData();
                // Resyncs after any scale change above so the stored size matches the rect.
                ChangeSvg(svgcontent,shapetype);

            }

            SVGAssetNew svgasset = new SVGAssetNew();
            var temdafault = Root.transform as RectTransform;
            // Leaves before the data's shape type and SVG text are changed.
            if (temdafault == null)
            {
                return;
            }
            // Scale factor is size divided by 100, held at 1 or more; sizeDelta 250×60 gives
            // Defaultscare (2.5, 1).
            float scarcex = temdafault.sizeDelta.x / 100f > 1 ? temdafault.sizeDelta.x / 100f : 1;
            float scarcey = temdafault.sizeDelta.y / 100f > 1 ? temdafault.sizeDelta.y / 100f : 1;
            svgasset.Defaultscare = new Vector2(scarcex, scarcey);
            // The data takes the new shape and SVG text before loading, so the stored data
            // describes the new shape.
            ItemDataShape2D.CurrentShape = shapetype;
            ItemDataShape2D.SvgDoc = svgcontent;
            #endregion

            //load a svg
            if (ItemDataShape2D.CurrentGroup == ShapeTypeGroup.line)
            {
                // The line group loads with the second argument true, every other group with
                // false.
                svgasset.RuntimeLoad(svgcontent, true, null, false);
            }
            else
            {
                svgasset.RuntimeLoad(svgcontent, false, null, false);
            }

            //是如下几种关闭图形闭合
            if (shapetype == CutShapeBasicType.leftSquareBracket
                || shapetype == CutShapeBasicType.rightSquareBracket
                || shapetype == CutShapeBasicType.leftBrace
                || shapetype == CutShapeBasicType.rightBrace
                || shapetype == CutShapeBasicType.doubleBrace
                || shapetype == CutShapeBasicType.doubleBrace_Big
                )
            {
                // For brackets and braces, every path element in the root's list is marked not
                // closed so the outline stays open; elements that aren't paths are skipped.
                for (int i = 0; i < svgasset.Document.rootElement.elementList.Count; i++)
                {
                    var svgPath = svgasset.Document.rootElement.elementList[i] as SVGPathElement;
                    if (svgPath != null)
                    {
                        svgPath.IsClosedShape = false;
                    }
                }
            }

            // Storing the text on the asset lets SyncData copy it back into SvgDoc.
            svgasset.SvgFile = svgcontent;
            ModifyMeshBySvg(svgasset);
        }


        /// <summary>
        /// True for ten types: the six arithmetic signs, both braces and both square brackets.
        /// doubleBrace and doubleBrace_Big are not included, though OnUpdateSvgFile opens their
        /// paths.
        /// </summary>
        private bool IsFormulaShape(CutShapeBasicType shapetype)
        {
            if ((shapetype == CutShapeBasicType.equalSign) ||
               (shapetype == CutShapeBasicType.divisionSign) ||
               (shapetype == CutShapeBasicType.minus) ||
               (shapetype == CutShapeBasicType.unequalSign) ||
               (shapetype == CutShapeBasicType.plusSign) ||
               (shapetype == CutShapeBasicType.productSign) ||
               (shapetype == CutShapeBasicType.leftBrace) ||
               (shapetype == CutShapeBasicType.rightBrace) ||
               (shapetype == CutShapeBasicType.leftSquareBracket) ||
               (shapetype == CutShapeBasicType.rightSquareBracket)
               )
            {
                return true;
            }
            return false;
        }


        //当前处理靠比例参数 缩放,最后将比例参数1置位(只有svg文件内容改变时才有这些)
        //rt 发生旋转缩放等操作的都需要从新置位1
        private void UnDealChangeShapeType(CutShapeBasicType shapetype)
        {
            // Undoes the old shape's scaling: arithmetic signs are left as they are; braces and
            // square brackets drop their scale to 1; any other type bakes scale into size.
            if (Root == null)
            {
                return;
            }
            //左右图像 在float梯形和 平行四边形
            var basegobj = Root;
            var rt = basegobj.GetComponent<RectTransform>();

            if (
                shapetype == CutShapeBasicType.equalSign
                || shapetype == CutShapeBasicType.divisionSign
                || shapetype == CutShapeBasicType.minus
                || shapetype == CutShapeBasicType.unequalSign
                || shapetype == CutShapeBasicType.plusSign
                || shapetype == CutShapeBasicType.productSign
                )
            {
            }
            else if (
                shapetype == CutShapeBasicType.leftBrace
                || shapetype == CutShapeBasicType.rightBrace
                )
            {
                rt.transform.localScale = new Vector3(1, 1, 1);
            }
            else if (
                shapetype == CutShapeBasicType.leftSquareBracket
                || shapetype == CutShapeBasicType.rightSquareBracket
                )
            {
                rt.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                var v3 = rt.transform.localScale;
                // Baking example: sizeDelta 100×40 with scale (2, 1.5, 1) becomes 200×60 with
                // scale 1; z scale is also set to 1.
                rt.sizeDelta = new Vector2(rt.sizeDelta.x * v3.x, rt.sizeDelta.y * v3.y);
                rt.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        //公式类型处理(最开始线段类型和图形之间转化回复缩放所用)
        private void DealChangeShapeType(CutShapeBasicType shapetype)
        {
            // Only non-formula types bake their scale into the rect size; every formula type is
            // left unchanged.
            if (Root == null)
            {
                return;
            }
            //左右图像 在float梯形和 平行四边形
            var basegobj = Root;
            var rt = basegobj.GetComponent<RectTransform>();

            if (shapetype == CutShapeBasicType.equalSign
                || shapetype == CutShapeBasicType.divisionSign
                || shapetype == CutShapeBasicType.minus
                || shapetype == CutShapeBasicType.unequalSign
                || shapetype == CutShapeBasicType.plusSign
                || shapetype == CutShapeBasicType.productSign
                || shapetype == CutShapeBasicType.leftBrace
                || shapetype == CutShapeBasicType.rightBrace
                || shapetype == CutShapeBasicType.leftSquareBracket
                || shapetype == CutShapeBasicType.rightSquareBracket
                )
            {

            }
            else
            {
                var v3 = rt.transform.localScale;
                rt.sizeDelta = new Vector2(rt.sizeDelta.x * v3.x, rt.sizeDelta.y * v3.y);
                rt.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        /// <summary>
        /// Resets the size.
        /// </summary>
        //线条类型不缩放
        public void ResetSize()
        {
            // Restores the rect size from the stored Width and Height; scale is not touched.
            Root.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        }

        /// <summary>
        /// 调整属性
        /// </summary>
        /// <param name="prop">Property.</param>
        /// 修改小图形数据
        /// shapid 清除 >0 有效
        public void OnUpdateProperty(Shape2DProperty prop, int shapid = -1, bool needRecord = true, bool needCaptureSnap = true)
        {
            // With needRecord, the previous property and style id are kept and the new id is
            // stored; the default -1 clears it.
            if (needRecord)
            {
                LastProp = CurrentType.Property;
                lastshapeStyleIdold = ItemDataShape2D.shapeStyleId;
                ItemDataShape2D.shapeStyleId = shapid;
            }
            ModifyProperty = prop;
            // The incoming property may point at another asset, so it is bound to the shown SVG
            // asset before the redraw writes into it.
            CurrentType.Property.LineStyleProperty.SvgAsset = CurrentType.SvgAssets;

            // Line items have no fill property to bind.
            if (ItemDataShape2D.CurrentGroup != ShapeTypeGroup.line)
            {
                CurrentType.Property.FillProperty.SvgAsset = CurrentType.SvgAssets;
            }

            Fresh(needCaptureSnap);
        }


        #region 基础表情包相关接口

        /// <summary>
        /// 生成完成后
        /// </summary>
        internal void GenerateComplete()
        {
            OnGenerateComplete();
        }


        /// <summary>
        /// 生成完成后
        /// </summary>
        protected void OnGenerateComplete()
        {
            // The flag is set before the callback, so the callback sees generation as complete.
            isGenerateComplete = true;
            if (onGenerateCompleteCallback != null)
            {
                onGenerateCompleteCallback();
            }
        }

        /// <summary>
        /// 切换形状
        /// </summary>
        /// <param name="shapeType"></param>
        public void ChangeShape(CutShapeBasicType shapeType)
        {
            // Switching is refused both ways between line-type shapes (none, line, arrow,
            // doubleArrow) and other shapes; only the log shows it.
            if (this.ItemDataShape2D.CurrentShape == CutShapeBasicType.none ||
                this.ItemDataShape2D.CurrentShape == CutShapeBasicType.line ||
                this.ItemDataShape2D.CurrentShape == CutShapeBasicType.arrow ||
                this.ItemDataShape2D.CurrentShape == CutShapeBasicType.doubleArrow)
            {
                Debug.LogError("线条类型不支持修改形状");
                return;
            }
            if (shapeType == CutShapeBasicType.none ||
                shapeType == CutShapeBasicType.line ||
                shapeType == CutShapeBasicType.arrow ||
                shapeType == CutShapeBasicType.doubleArrow)
            {
                Debug.LogError("其他类型形状不支持修改线条形状");
                return;
            }

            string svgContent = ShapeInfo.Instance.GetShapeSVGData(shapeType);
            // needrecode and isChanged are true, so the formula scale handling and the extra
            // resync both run.
            OnUpdateSvgFile(svgContent, shapeType,true, true);
        }

        /// <summary>
        /// 切换图形填充类型
        /// </summary>
        /// <param name="fillType"></param>
        public void ChangeFillType(FillType fillType)
        {
            // Line items have no fill, so the request is logged and dropped.
            if (this.ItemDataShape2D.CurrentGroup == ShapeTypeGroup.line)
            {
                Debug.LogError("线条类型不支持更改填充类型");
                return;
            }

            // Same fill type returns at once, so no history entry is made for a no-op.
            if (this.CurrentType.Property.FillProperty.FillData.FillType == fillType)
            {
                return;
            }

            // The clone keeps the shown property unchanged until OnUpdateProperty assigns it.
            var prop = this.CurrentType.Property.Clone();
            prop.FillProperty.FillData.FillType = fillType;
            OnUpdateProperty(prop, -1, true, true);
        }


        public void ChangeFillStyle(ShapeStylePropertyData shapeStylePropertyData)
        {
            var prop = this.CurrentType.Property.Clone();
            // Outline mode sets the outline and turns fill off; fill mode sets the fill color and
            // opacity plus the same outline fields.
            if (shapeStylePropertyData.isLine)
            {
                //外边框相关
                prop.LineStyleProperty.LineData.PropertyLineType = PropertyLineType.Layout;
                prop.LineStyleProperty.LineData.Width = shapeStylePropertyData.outlineWidth;
                prop.LineStyleProperty.LineData.Opacity = shapeStylePropertyData.outlineOpacity;
                prop.LineStyleProperty.LineData.Color = new SVGColor(shapeStylePropertyData.outlineColor);
                // outlineType is used both as a dash-list id and cast to DashedLineType, so the
                // ids must match the enum values.
                prop.LineStyleProperty.LineData.DashedArray = GetDashArray(shapeStylePropertyData.outlineType);
                prop.LineStyleProperty.LineData.DashedType = (DashedLineType)shapeStylePropertyData.outlineType;

                //禁止填色
                if (prop.FillProperty != null && prop.FillProperty.FillData != null)
                {
                    // Only this branch checks fill for null; the other branch writes to
                    // FillProperty directly.
                    prop.FillProperty.FillData.FillType = NSVGImporter.Data.FillType.None;
                }
            }
            else
            {
                prop.FillProperty.FillData.FillType = FillType.Color;
                prop.FillProperty.FillData.SvgColor = new SVGColor(shapeStylePropertyData.fillColor);
                prop.FillProperty.FillData.Opacity = shapeStylePropertyData.fillOpacity;

                //外边框相关
                prop.LineStyleProperty.LineData.PropertyLineType = PropertyLineType.Layout;
                prop.LineStyleProperty.LineData.Width = shapeStylePropertyData.outlineWidth;
                prop.LineStyleProperty.LineData.Opacity = shapeStylePropertyData.outlineOpacity;
                prop.LineStyleProperty.LineData.Color = new SVGColor(shapeStylePropertyData.outlineColor);
                prop.LineStyleProperty.LineData.DashedArray = GetDashArray(shapeStylePropertyData.outlineType);
                prop.LineStyleProperty.LineData.DashedType = (DashedLineType)shapeStylePropertyData.outlineType;
            }

            this.OnUpdateProperty(prop, -1, true, true);
        }


        /// <summary>
        /// Returns the first entry with a matching id; with no match the result is null, which is
        /// stored as the dash array.
        /// </summary>
        private float[] GetDashArray(int id)
        {
            foreach (var item in ShapeInfo.Instance.ListDashedLineData)
            {
                if (item.id == id)
                {
                    return item.DashedArray;
                }
            }
            return null;
        }

        /// <summary>
        /// 更改填充图形内图形颜色
        /// </summary>
        /// <param name="fillColor"></param>
        public void ChangeFillColor(string fillColor)
        {
            // Empty or non-hex colors are logged and ignored, leaving the shape unchanged.
            if (string.IsNullOrEmpty(fillColor))
            {
                Debug.LogError("fillColor is null");
                return;
            }
            if (!SVGColorExtractor.IsHexColor(fillColor))
            {
                Debug.LogError("fillColor 输入格式异常");
                return;
            }
            var prop = this.CurrentType.Property.Clone();
            prop.FillProperty.FillData.FillType = FillType.Color;
            prop.FillProperty.FillData.SvgColor = new SVGColor(fillColor);
            this.OnUpdateProperty(prop, -1, true, true);
        }


        /// <summary>
        /// 更改图片形状背景的透明度
        /// </summary>
        /// <param name="value"></param>
        public void ChangeFillOpacity(float value)
        {
            // Bounds are inclusive: 0 and 1 are accepted, anything outside is logged and ignored.
            if (value < 0f || value > 1f)
            {
                Debug.LogError("Opacity value is out of the limit of opacity value");
                return;
            }
            var prop = this.CurrentType.Property.Clone();
            prop.FillProperty.FillData.Opacity = value;
            this.OnUpdateProperty(prop, -1, true, true);
        }

        /// <summary>
        /// 更改线条类型
        /// </summary>
        /// <param name="propertyLineType"></param>
        public void ChangeOutLineType(PropertyLineType propertyLineType)
        {
            // Same line type returns at once, so no history entry is made.
            if (this.CurrentType.Property.LineStyleProperty.LineData.PropertyLineType == propertyLineType)
            {
                return;
            }

            var prop = this.CurrentType.Property.Clone();
            prop.LineStyleProperty.LineData.PropertyLineType = propertyLineType;
            this.OnUpdateProperty(prop, -1, true, true);
        }



        /// <summary>
        /// 更改线条颜色
        /// </summary>
        /// <param name="lineColor"></param>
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
            var prop = this.CurrentType.Property.Clone();
            // Setting a color also switches the outline to Layout, so the color shows even if the
            // outline was off.
            prop.LineStyleProperty.LineData.PropertyLineType = PropertyLineType.Layout;
            prop.LineStyleProperty.LineData.Color = new SVGColor(lineColor);
            this.OnUpdateProperty(prop, -1, true, true);
        }

        public void ChangeOutLineDashedLineType(DashedLineType dashedLineType)
        {
            var prop = this.CurrentType.Property.Clone();
            // A dash pattern needs a visible outline, so an absent one becomes black with width 1.
            if (prop.LineStyleProperty.LineData.PropertyLineType == PropertyLineType.None)
            {
                prop.LineStyleProperty.LineData.PropertyLineType = PropertyLineType.Layout;
                prop.LineStyleProperty.LineData.Color = new SVGColor("#000000");
                prop.LineStyleProperty.LineData.Width = 1;
            }
            // The dash array comes from DashedLineData by enum, not from the ShapeInfo list used
            // by GetDashArray.
            var dashedArray = DashedLineData.GetDashedArray(dashedLineType);
            prop.LineStyleProperty.LineData.DashedType = dashedLineType;
            prop.LineStyleProperty.LineData.DashedArray = dashedArray;
            this.OnUpdateProperty(prop, -1, true, true);
        }

        /// <summary>
        /// 更改线条透明度
        /// </summary>
        /// <param name="value"></param>
        public void ChangeOutLineOpacity(float value)
        {
            if (value < 0f || value > 1f)
            {
                Debug.LogError("Opacity value is out of the limit of opacity value");
                return;
            }
            var prop = this.CurrentType.Property.Clone();
            prop.LineStyleProperty.LineData.Opacity = value;
            this.OnUpdateProperty(prop, -1, true, true);
        }

        /// <summary>
        /// 更改线条宽度
        /// </summary>
        /// <param name="lineWidth"></param>
        public void ChangeOutLineWidth(float lineWidth)
        {
            // Negative widths are rejected, zero is allowed, and values above 1000 are clamped;
            // 1500 becomes 1000.
            if (lineWidth < 0)
            {
                Debug.LogError("lineWidth can't be negative num");
                return;
            }

            if (lineWidth > 1000f)
            {
                lineWidth = 1000f;
            }

            var prop = this.CurrentType.Property.Clone();
            prop.LineStyleProperty.LineData.Width = lineWidth;
            this.OnUpdateProperty(prop, -1, true, true);
        }


        /// <summary>
        /// 更改箭头类型
        /// </summary>
        /// <param name="frontArrowType"></param>
        /// <param name="backArrowType"></param>
        public void ChangeArrowType(ShapeArrowType frontArrowType, ShapeArrowType backArrowType)
        {
            var prop = this.CurrentType.Property.Clone();

            // Arrow ends apply only to line items; for others the clone is discarded and nothing
            // changes.
            if (this.ItemDataShape2D.CurrentGroup == ShapeTypeGroup.line)
            {
                prop.LineStyleProperty.LineData._arrowTypeOfFront = frontArrowType;
                prop.LineStyleProperty.LineData._arrowTypeOfBack = backArrowType;
                this.OnUpdateProperty(prop, -1, true, true);
            }
        }

        #endregion
    }

}
