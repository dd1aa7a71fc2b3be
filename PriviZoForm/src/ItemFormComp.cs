/*
 * Builds and drives one form item in the scene, backed by an ItemDataForm held in Data. Create
 * sets up the scene object in one of two ways. An SVG form becomes a scaled group of vector and
 * bitmap images. A table form is built from FormConfig.TablePrefab, with border, drag, collider
 * and canvas components added by RegisterBoard. Transform and size properties write to the data
 * and, once a transform exists, to the scene object, and Pack copies the live transform back.
 * Hyperlink members answer from FormModule's FlyingTextInput while text is being typed, and
 * otherwise from the hovered cell's text or the form-level link. The cell-editing methods read the
 * rectangle selected in FormItemDrag and rewrite the CellData grid. That grid uses 1-based
 * FatherRow/FatheCol links for merged cells. They then ask FormDisplayManager to refresh cell
 * heights and the form position.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.Form.Drag;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using SVGImporter;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;
using DataConvertAttribute = PriviZo.DataProvider.DataConvert.RegardlessAttribute;
using UnityEngine.UI;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Hyperlink;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace PriviZo.Form
{
    /// <summary>
    /// 这个类是ItemForm唯一标志
    /// </summary>
    public class ItemFormComp : BaseInstance,IHyperlinkInstance
    {
        /// <summary>
        /// The parting-line and border delegates below are only invoked through the internal On...
        /// relays at the end of the class; a null delegate means nobody listens and the relay does
        /// nothing.
        /// </summary>
        [DataConvert]
        public Action<GameObject,PartingLineType> onEnterPartingLineAction;//鼠标进入分割线时回调
        [DataConvert]
        public Action<GameObject,PartingLineType> onExitPartingLineAction;//鼠标离开分割线时回调
        [DataConvert]
        public Action<GameObject,PartingLineType> onBeginDragPartingLineAction;//开始拖动分割线时回调
        [DataConvert]
        public Action<GameObject,PartingLineType> onEndDragPartingLineAction;//结束拖动分割线时回调
        [DataConvert]
        public Action<PointerEventData> onEnterBorderAction;//鼠标进入外侧线时回调
        [DataConvert]
        public Action<PointerEventData> onExitBorderAction;//鼠标离开外侧线时回调
        /// <summary>
        /// 左侧分割线
        /// </summary>
        private MonPartingLine _leftPartingLine;
        /// <summary>
        /// 右侧分割线
        /// </summary>
        private MonPartingLine _rightPartingLine;
        /// <summary>
        /// 顶部分割线
        /// </summary>
        private MonPartingLine _topPartingLine;
        /// <summary>
        /// 底部分割线
        /// </summary>
        private MonPartingLine _bottomPartingLine;
        /// <summary>
        /// Backing field for CurrentMouseHoverFormItem; the hyperlink lookups read the hovered
        /// cell's itemText through it, and when it is null they find no character link.
        /// </summary>
        [DataConvert]
        private FormItem _currentMouseHoverFormItem;
        /// <summary>
        /// 表格尺寸
        /// </summary>
        private Vector2 _tableSize = new Vector2(FormSetting.FormWidth , 0);
        /// <summary>
        /// 表格外框
        /// </summary>
        private FormOutBorder _formOutBorder;
        /// <summary>
        /// 自动取消选择
        /// </summary>
        public bool AudtoChancel = true;
        /// <summary>
        /// Column-major list of the live cell objects, indexed [column][row] with 0-based indices;
        /// Create allocates or clears it, and ChangeAllFormItemTextProperty dereferences it
        /// directly, so Create must run before that method.
        /// </summary>
        [DataConvert]
        public List<VerticalContent> VerticalContentList = null;
        
        #region 运行时参数
        /// <summary>
        /// 光标隐藏状态
        /// </summary>
        private bool _canShowPartingLineCursor = true;
        /// <summary>
        /// 所有的分割线
        /// </summary>
        internal List<MonPartingLine> vertPartingLines = new List<MonPartingLine>();
        /// <summary>
        /// Horizontal parting lines are kept apart from the big ones; Destroy clears all three of
        /// these lists.
        /// </summary>
        internal List<MonPartingLine> horiPartingLines = new List<MonPartingLine>();
        internal List<MonPartingLine> horiBigPartingLines = new List<MonPartingLine>();
        /// <summary>
        /// 计时
        /// </summary>
        [DataConvert]
        private int _frame = 0;
        #endregion

        [DataConvert]
        private FindWordInfo _tempFindWordInfo = new FindWordInfo();//查找字符信息
        /// <summary>
        /// Gives the form an empty ItemDataForm so that itemDataForm and the data-backed properties
        /// have an object to read before any real data is assigned.
        /// </summary>
        public ItemFormComp()
        {
            Data = new ItemDataForm();
        }
        /// <summary>
        /// Stores the passed reference as Data, so the component and the caller share the same
        /// ItemDataForm instance.
        /// </summary>
        public ItemFormComp(ItemDataForm mItemDataForm)
        {
            Data = mItemDataForm;
        }

        /// <summary>
        /// Only proceeds when this instance is FormModule's currently selected form; for any other
        /// form the call returns without touching the layout.
        /// </summary>
        private void Resize(TextInfo mTextInfo)
        {
            //计算表格尺寸
            ItemFormComp currentItemFormComp = FormModule.Instance.CurrentSelectedItemForm;
            if (currentItemFormComp == null || currentItemFormComp != this)
            {
                return;
            }

            // Cell heights are refreshed before the position is recalculated, and the
            // recalculation keeps the upper-left corner fixed, matching the order used after every
            // cell edit in this class.
            FormDisplayManager.Instance.RefCellTextHeight(this);
            FormDisplayManager.Instance.ReCalcFormPosition(this, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, false);
        }
        #region 数据访问
        /// <summary>
        /// Typed view of Data; an 'as' cast, so it is null if Data holds another type, and every
        /// property below that forwards to itemDataForm reads through it.
        /// </summary>
        public ItemDataForm itemDataForm
        {
            get => Data as ItemDataForm;
            set => Data = value;
        }

        public int FormRowCount
        {
            // Row and column counts are plain pass-throughs to the data; changing them here does
            // not add or remove any cells.
            get => itemDataForm.FormRowCount;
            set => itemDataForm.FormRowCount = value;
        }
        public int FormColumnCount
        {
            get => itemDataForm.FormColumnCount;
            set => itemDataForm.FormColumnCount = value;
        }
        public Vector2 TableSize {
            get => _tableSize;
            // The setter assumes the table layout from Create: the root must be a RectTransform,
            // FormObjRectTrans must be set and _formOutBorder must exist from RegisterBoard.
            set {
                _tableSize = value;
                RectTransform rectTrans = TransModel as RectTransform;
                rectTrans.sizeDelta = value;
                FormObjRectTrans.sizeDelta = value;
                // The collider is only resized after InitCollider has set HasColliderInitiated,
                // and never while FormDisplayManager is in preview mode.
                if (_formOutBorder.HasColliderInitiated
                    && !FormDisplayManager.Instance.IsPreView)
                {
                    UpdateCollider();
                }

                // Offsets the prefab child by half the size in both axes; for a 400 x 200 table
                // its anchored position becomes (-200, -100).
                FormObjRectTrans.anchoredPosition = new Vector2(-value.x / 2, -value.y / 2);
            }
        }

        public bool FirstRowPartingLineIsBigSize
        {
            // Read-only; the title-row line size comes from the form's style, so it changes
            // whenever Style is replaced.
            get => itemDataForm.Style.TitleRowPartLineIsBig;
        }

        public List<VerticalContentData> VerticalContentDataList
        {
            // Cell data grid indexed [column][row] with 0-based indices, matching
            // VerticalContentList; the merge links stored inside it are 1-based.
            get => itemDataForm.VerticalContentDataList;
        }

        [Obsolete("Please don't use this")]
        public bool CanShowPartingLineCursor
        {
            get { return _canShowPartingLineCursor; }
            set { _canShowPartingLineCursor = value; }
        }
        #endregion

        [DataConvert]
        public Transform TransModel => Root == null ? null : Root.transform;//ItemForm的Transform对象

        public string ItemName { get; set; }//名字
        /// <summary>
        /// Set to true inside RegisterBoard, which only runs for table forms; SVG forms never set
        /// it here.
        /// </summary>
        public bool IsReady { get; set; }//是否已经创建好了

        #region 基本变换信息
        public Vector3 LocalPosition
        {
            get => itemDataForm.LocalPosition;
            // Writes the data first and the transform second, so values set before Create are kept
            // and later applied by Create from Data.
            set
            {
                itemDataForm.LocalPosition = value;
                if (TransModel != null) { TransModel.localPosition = value; }
            }
        }

        public Vector3 LocalRotation
        {
            get => itemDataForm.LocalRotation;
            // Kept as Euler angles in degrees; Create converts them with Quaternion.Euler and Pack
            // reads them back from localRotation.eulerAngles.
            set
            {
                itemDataForm.LocalRotation = value;
                if (TransModel != null) { TransModel.localEulerAngles = value; }
            }
        }

        public Vector3 LocalScale
        {
            get => itemDataForm.LocalScale;
            set
            {
                itemDataForm.LocalScale = value;
                if (TransModel != null) { TransModel.localScale = value; }
            }
        }

        /// <summary>
        /// Width and Height only change the stored data; Pack overwrites them from the
        /// RectTransform's rect, and SVGParseComplete reads them to place and scale the graphic.
        /// </summary>
        public virtual float Width
        {
            get => itemDataForm.Width;
            set { itemDataForm.Width = value; }
        }

        public virtual float Height
        {
            get => itemDataForm.Height;
            set { itemDataForm.Height = value; }
        }
        [DataConvert]
        public RectTransform FormObjRectTrans { get; set; }
        [DataConvert]
        public Transform ItemGrid { get; set; }
        [DataConvert]
        public Transform PartingLineGrid { get; set; }
        [DataConvert]
        public PartingLineDragControl PartingLineDragControl { get; set; }
        /// <summary>
        /// 表格的拖入操作控件
        /// </summary>
        [DataConvert]
        public FormItemDrag FormItemDrag { get; set; }

        /// <summary>
        /// 表格的拖动分割线控件
        /// </summary>
        [DataConvert]
        public Transform MovePartingLine { get; set; }
        #endregion

        #region 表格边框
        public MonPartingLine LeftPartingLine
        {
            get
            {
                // Lazily created on the first read through FormDisplayManager.CreatePartingLine
                // and then reused. The two vertical borders use FormConfig.VertLine and are marked
                // Column; the horizontal borders use HoriLine and are marked Row.
                if (_leftPartingLine == null)
                {
                    _leftPartingLine = FormDisplayManager.Instance.CreatePartingLine(this, FormConfig.VertLine);
                    _leftPartingLine.PartingLineType = PartingLineType.Column;
                }

                return _leftPartingLine;
            }
        }
        /// <summary>
        /// Same lazy pattern as LeftPartingLine; a second, separate vertical line marked Column.
        /// </summary>
        public MonPartingLine RightPartingLine
        {
            get
            {
                if (_rightPartingLine == null)
                {
                    _rightPartingLine = FormDisplayManager.Instance.CreatePartingLine(this, FormConfig.VertLine);
                    _rightPartingLine.PartingLineType = PartingLineType.Column;
                }

                return _rightPartingLine;
            }
        }

        /// <summary>
        /// Same lazy pattern; built from the horizontal line config and marked Row.
        /// </summary>
        public MonPartingLine TopPartingLine
        {
            get
            {
                if (_topPartingLine == null)
                {
                    _topPartingLine = FormDisplayManager.Instance.CreatePartingLine(this, FormConfig.HoriLine);
                    _topPartingLine.PartingLineType = PartingLineType.Row;
                }

                return _topPartingLine;
            }
        }

        /// <summary>
        /// Same lazy pattern as TopPartingLine, giving a separate Row line for the bottom edge.
        /// </summary>
        public MonPartingLine BottomPartingLine
        {
            get
            {
                if (_bottomPartingLine == null)
                {
                    _bottomPartingLine = FormDisplayManager.Instance.CreatePartingLine(this, FormConfig.HoriLine);
                    _bottomPartingLine.PartingLineType = PartingLineType.Row;
                }

                return _bottomPartingLine;
            }
        }

        /// <summary>
        /// 光标当前悬浮于FormItem上
        /// </summary>
        [DataConvert]
        public FormItem CurrentMouseHoverFormItem
        {
            get => _currentMouseHoverFormItem;
            set => _currentMouseHoverFormItem = value;
        }

        #endregion

        #region 超链接
        public bool CanHyperlink
        {
            get
            {
                // Only true while FormModule is inputting and its text input allows a link;
                // outside input mode the form reports that it cannot take a hyperlink.
                if (FormModule.Instance.IsInputing)
                {
                    return FormModule.Instance.FlyingTextInput.CanHyperlink;
                }
                return false;

            }
        }
        public bool HasHyperlink
        {
            get
            {
                // In input mode the answer comes from the text input; otherwise it depends on
                // whether a form-level link is stored.
                if (FormModule.Instance.IsInputing)
                {
                    return FormModule.Instance.FlyingTextInput.HasHyperlink;
                }
                else
                {
                    if (itemDataForm.HyperlinkData != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public IHyperlinkData HyperlinkData
        {
            get
            {
                // Same routing as HasHyperlink: the text input's link while inputting, otherwise
                // the link stored on the form data, which may be null.
                if (FormModule.Instance.IsInputing)
                {
                    return FormModule.Instance.FlyingTextInput.HyperlinkData;
                }
                else
                {
                    return itemDataForm.HyperlinkData;
                }
            }
        }

        public bool CanClickInvokehyperlinkWhileEdit
        {

            // A click may follow a link in these cases: the form is not the selected one; it is
            // selected and inputting, and the character under the mouse has a link outside the
            // current text selection; or it is not inputting and any link is under the mouse. A
            // link inside the selection, or no link at all, gives false.
            get
            {
                if (this != FormModule.Instance.CurrentSelectedItemForm)
                {
                    return true;
                }
                if (FormModule.Instance.IsInputing)
                {
                    FlyingText3DInput flyingText3DInput = FormModule.Instance.FlyingTextInput;
                    IHyperlinkData hyperlinkData = null;
                    // Finds the character and link under the mouse in the hovered cell;
                    // hyperlinkData stays null when nothing is hovered.
                    CharInfo charInfo = GetMousePositionCharHyperlink(out hyperlinkData);
                    if (hyperlinkData != null)
                    {
                        if (flyingText3DInput.hasSelection)
                        {
                            // Collects the characters between the selection anchor and focus, so a
                            // link the user is currently selecting is edited rather than followed.
                            List<CharInfo> charInfos = ParagraphHelper.GetRangeCharInfos(flyingText3DInput.ParagraphInfo, flyingText3DInput.selectionAnchorPosition, flyingText3DInput.selectionFocusPosition);
                            if (charInfos.Contains(charInfo))//选区包含该字符
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    //文本模块超链接有特殊处理，如滑动区域内可点击超链接，区域外不可，FormModule则为全部可超链接点击，实现时要留意
                    IHyperlinkData hyperlinkData = null;
                    // Only the link result matters here, so the returned character is not kept.
                    GetMousePositionCharHyperlink(out hyperlinkData);
                    if (hyperlinkData != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #region svg屬性
        /// <summary>
        /// Builds the SVG form's graphic under a new "parent" RectTransform. Its top-left pivot is
        /// placed at (-Width/2, Height/2), the top-left corner of a Width x Height area centred on
        /// the root. Each container adds vector images or a bitmap and enlarges maxSize to the
        /// largest extent. The group is then scaled uniformly to fit, capped at 0.75. Example:
        /// Width 400, Height 300, content 800 x 400 gives scales 0.5 and 0.75, so 0.5. Content 200
        /// x 100 gives 2 and 3, which are capped to 0.75.
        /// </summary>
        private void SVGParseComplete()
        {
            SVGAssetNew svgAssetNew = new SVGAssetNew();
           List<SVGAssetContainer> containerList= svgAssetNew.CreateAsset(itemDataForm.svgContent,overrideShader:true);
            // A null or empty result returns before any child object is created.
            if (containerList == null||containerList.Count == 0) return;
            RectTransform parent = new GameObject("parent").AddComponent<RectTransform>();
            parent.SetParent(Root.transform);
            parent.pivot = new Vector2(0.0f, 1f);
            parent.anchorMin = new Vector2(0.0f, 1f);
            parent.anchorMax = new Vector2(0.0f, 1f);
            parent.anchoredPosition3D = new Vector3(-Width / 2, Height / 2, 0);
            Canvas c = parent.gameObject.AddComponent<Canvas>();
            // Requests the Normal additional shader channel for this canvas's UI meshes.
            c.additionalShaderChannels= AdditionalCanvasShaderChannels.Normal;
            // Starting at (1, 1) keeps the later divisions by maxSize away from zero even if every
            // child reports a zero size.
            Vector2 maxSize = Vector2.one;
            for (int i = 0; i < containerList.Count; i++)
            {
                var container = containerList[i];
                if (container.isSVG)
                {
                    CreateSVG(container.svgAssetList,parent, ref maxSize);
                }
                else
                {
                    CreateBMP(container.bitmapData,parent, ref maxSize);
                }
               
            }
            parent.sizeDelta = maxSize;
            //缩放处理
            float scaleX = Width / maxSize.x;
            float scaleY=Height/ maxSize.y;
            float minScale=Mathf.Min(scaleX,scaleY);
            minScale = Mathf.Min(minScale, 0.75f);
            parent.localScale = new Vector3(minScale, minScale, 1);

        }
        /// <summary>
        /// Adds one SVGImage per asset, all anchored at the parent's top-left corner and positioned
        /// at zero. After SetNativeSize each sizeDelta is multiplied by 10, and expandSize is
        /// raised component-wise to cover it. A null list leaves expandSize unchanged.
        /// </summary>
        private void CreateSVG(List<SVGAsset> svgAssetList,RectTransform parent,ref Vector2 expandSize)
        {
            if (svgAssetList == null) return;
            for(int i=0;i< svgAssetList.Count;i++)
            {
               var svgAsset= svgAssetList[i];
                var svgImage = new GameObject("SVGImage").AddComponent<SVGImage>();
                RectTransform rectT = svgImage.rectTransform;
                rectT.SetParent(parent);
                rectT.pivot = new Vector2(0f, 1f);
                rectT.anchorMin = new Vector2(0f, 1f);
                rectT.anchorMax = new Vector2(0f, 1f);
                rectT.anchoredPosition3D = Vector3.zero;

                svgImage.vectorGraphics = svgAsset;
                svgImage.SetNativeSize();
                rectT.sizeDelta *= 10;
                expandSize =Vector2.Max(expandSize,rectT.sizeDelta);
                //最大值集合
            }
        }
        /// <summary>
        /// Adds one RawImage for a bitmap. Its position is the matrix position minus the draw
        /// offset, with y negated so positive source y moves the image down. Its scale comes from
        /// the matrix and its pixels from the base64 payload. The extent it reports is that
        /// position with y flipped back, plus the scaled native size. For example, anchored (10,
        /// -20), scale (2, 2) and size (50, 30) give (10, 20) + (100, 60) = (110, 80).
        /// </summary>
        private void CreateBMP(BitmapData bitmapData, RectTransform parent, ref Vector2 expandSize)
        {
            RawImage rawImage = new GameObject("Bitmap").AddComponent<RawImage>();
            var rectTransform = rawImage.rectTransform;
            rectTransform.SetParent(parent);
            rectTransform.pivot = new Vector2(0f, 1f);
            rectTransform.anchorMin = new Vector2(0f, 1f);
            rectTransform.anchorMax = new Vector2(0f, 1f);
            rectTransform.anchoredPosition3D =new Vector3( bitmapData.matrix.position.x-bitmapData.drawOffset.x, -bitmapData.matrix.position.y+bitmapData.drawOffset.y,0);
            rectTransform.localScale = bitmapData.matrix.scale;
            // Skips the data-URI header of base64String, up to and including its comma, before the
            // base64 body ("data:image/png;base64," and "data:image/jpeg;base64," alike).
            string base64Body = bitmapData.base64String.Substring(bitmapData.base64String.IndexOf(',') + 1);

            // Convert.FromBase64String throws a FormatException if the body is not valid base64,
            // so a bad payload stops the whole SVG build here.
            byte[] value = Convert.FromBase64String(base64Body);
            // The 2 x 2 size is only a starting size; LoadImage replaces it with the decoded
            // image's dimensions, which SetNativeSize then applies to the RawImage.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(value);
            tex.Apply();
            rawImage.texture = tex;
            rawImage.SetNativeSize();
          Vector2 offset=  new Vector2(rectTransform.anchoredPosition3D.x, -rectTransform.anchoredPosition3D.y) 
                + Vector2.Scale(rectTransform.localScale, rectTransform.sizeDelta);
            expandSize = Vector2.Max(expandSize,offset);

        }
        #endregion
        /// <summary>
        /// Must run before nearly every other member, since it creates Root, the collider and, for
        /// tables, the prefab children, border and drag components. SVG forms only get a Width x
        /// Height collider and the SVG graphic. Table forms get a RectTransform root, the prefab,
        /// RegisterBoard, a display update and a final SyncData.
        /// </summary>
        public override void Create(GameObject parent)
        {
            base.Create(parent);

            Root = new GameObject();
            // The root object is named from ItemName, so ItemName should be set before Create.
            TransModel.gameObject.name = ItemName;
            //基本变换信息
            if (parent != null)
            {
                // Passing false keeps the stored local position, rotation and scale relative to
                // the new parent instead of preserving world placement.
                TransModel.SetParent(parent.transform, false);
            }
            TransModel.localPosition = Data.LocalPosition;
            TransModel.localRotation = Quaternion.Euler(Data.LocalRotation);
            TransModel.localScale = Data.LocalScale;

            //设置图层
            FormUtility.SetLayer(TransModel.gameObject, FormLayerID.LayerForm, true);
            TransModel.tag = FormStrDef.TAG_FORM;
            TransModel.gameObject.layer = FormLayerID.LayerForm;
            // Both form kinds get this collider. SVG forms size it directly with zero depth; table
            // forms have its centre and size set later by InitCollider.
            BoxCollider boxCollider = TransModel.gameObject.AddComponent<BoxCollider>();
            if (itemDataForm.IsSVGForm)
            {
                boxCollider.size = new Vector3(Width, Height, 0);
                SVGParseComplete();
                // SVG forms hold no cell objects, but the list is still allocated or emptied so
                // code that walks it finds an empty collection.
                if (VerticalContentList == null) VerticalContentList = new List<VerticalContent>();
                else VerticalContentList.Clear();
            }
            else
            {

                // Adding a RectTransform replaces the root's plain Transform, which is what lets
                // TableSize, InitCollider and Pack cast TransModel to RectTransform.
                RectTransform rectTrans = TransModel.gameObject.AddComponent<RectTransform>();
                GameObject tempObj = GameObject.Instantiate(FormConfig.TablePrefab);
                tempObj.tag = FormStrDef.TAG_FORM;
                //设置表格的子物体Transform
                if (tempObj != null)
                {
                    tempObj.transform.SetParent(TransModel, false);
                    tempObj.transform.localScale = Vector3.one;
                    tempObj.transform.localRotation = Quaternion.identity;
                    FormUtility.ChangeLayer(tempObj.transform, FormLayerID.LayerForm, true);
                    FormObjRectTrans = tempObj.GetComponent<RectTransform>();
                    // The children are looked up by exact name; MovePartingLine must exist in the
                    // prefab because its PartingLineDragControl is read right away.
                    ItemGrid = tempObj.transform.Find("ItemGrid");
                    PartingLineGrid = tempObj.transform.Find("PartingLineGrid");
                    MovePartingLine = tempObj.transform.Find("MovePartingLine");
                    PartingLineDragControl = MovePartingLine.GetComponent<PartingLineDragControl>();
                    // The movable parting line starts hidden.
                    MovePartingLine.gameObject.SetActive(false);
                    FormUtility.SetTagAllChildren(tempObj, FormStrDef.TAG_FORM);
                }

                //添加鼠标触发脚本
                RegisterBoard();
                //初始化vertical数据
                if (VerticalContentList == null)
                    VerticalContentList = new List<VerticalContent>();
                else VerticalContentList.Clear();
                // The display is built from the data first; SyncData then runs Pack, which copies
                // the resulting transform and rect size back into the data.
                FormDisplayManager.Instance.UpdateFormDisplay(this, false, false);
                SyncData();
            }
           
        }
        public override void Destroy()
        {
            // Besides the instance's line lists, GradientTexturePool and TexturePool are cleared
            // on every form's Destroy.
            base.Destroy();
            vertPartingLines.Clear();
            horiPartingLines.Clear();
            horiBigPartingLines.Clear();
            GradientTexturePool.Clear();
            TexturePool.Clear();
        }

        public int SortingOrder
        {
            get
            {
                // Maps depth to an order: z is negated, multiplied by 100 and truncated toward
                // zero, with negative results clamped to 0. For example, z = -0.357 gives 35 and z
                // = 0.2 gives 0.
                int order = (int)(-TransModel.localPosition.z * 100);
                if (order < 0)
                {
                    order = 0;
                }
                return order;
            }
        }

        public void RegisterBoard()
        {
            // The order matters: the border object gets its Form before InitOutBoder, the mouse
            // handler starts disabled, and InitCollider runs only after _formOutBorder exists.
            FormItemDrag = TransModel.gameObject.AddComponent<FormItemDrag>();
            _formOutBorder = TransModel.gameObject.AddComponent<FormOutBorder>();
            _formOutBorder.Form = this;
            FormDisplayManager.Instance.ChangeOuterPartingLineState(this,false);
            var formMouseEventHandler =  TransModel.gameObject.AddComponent<FormMouseEventHandler>();
            formMouseEventHandler.enabled = false;
            _formOutBorder.InitOutBoder();
            // DOTween runs the border refresh 0.02 seconds later, after the rest of Create,
            // including UpdateFormDisplay, has finished.
            DOVirtual.DelayedCall(0.02f, () =>
            {
                _formOutBorder.UpdateOutBoder();
            });
            //设置完毕
            IsReady = true;
            // Uses the current TableSize, which is (FormWidth, 0) unless it was set earlier, and
            // sets HasColliderInitiated so later TableSize changes resize the collider.
            InitCollider( TableSize);
            FormItemDrag.ParseToItemForm(this);
            // A world-space canvas plus a GraphicRaycaster lets UI graphics under the form receive
            // pointer events.
            var cav = TransModel.gameObject.AddComponent<Canvas>();
            cav.renderMode = RenderMode.WorldSpace;
            cav.overrideSorting = false;
            TransModel.gameObject.AddComponent<GraphicRaycaster>();
        }
        /// <summary>
        /// 获取鼠标位置处的字符信息
        /// </summary>
       public CharInfo GetMousePositionCharHyperlink(out IHyperlinkData hyperlinkData)
        {
            // Both outputs default to null; they only change when a cell is hovered and that cell
            // has an itemText.
            hyperlinkData = null;
            CharInfo charInfo = null;
            ItemText itemText = null;
            if (CurrentMouseHoverFormItem != null)
            {
                itemText = CurrentMouseHoverFormItem.itemFormCell.itemText;
            }
            if (itemText != null)
            {
                charInfo = itemText.GetMousePositionCharHyperlink(out hyperlinkData);
            }
            return charInfo;
        }
        /// <summary>
        /// 让字符周围出现反出框
        /// </summary>
        public void LinkHyperlinkCharEffect(IHyperlinkData data, CharInfo charInfo)
        {
            // Does nothing unless a cell is hovered and has an itemText; the effect is drawn by
            // that cell's text object.
            ItemText itemText = null;
            if (CurrentMouseHoverFormItem != null)
            {
                itemText = CurrentMouseHoverFormItem.itemFormCell.itemText;
            }
            if (itemText != null)
            {
                itemText.LinkHyperlinkCharEffect(data, charInfo);
            }
        }
        /// <summary>
        /// 设置超链接
        /// </summary>
        public  void SetHyperlink(IHyperlinkData hyperlinkData)
        {
            // While inputting, the link goes to the text input under its own name, so
            // hyperlinkData must not be null there. Otherwise CanHyperlink is false, as it is
            // written above, so the else path stores null on the form data.
            if (FormModule.Instance.IsInputing)
            {
                FormModule.Instance.FlyingTextInput.SetHyperlinkData(hyperlinkData, hyperlinkData.HyperlinkName);
            }
            else
            {
                if (CanHyperlink)
                {
                    itemDataForm.HyperlinkData = hyperlinkData;
                }
                else
                {
                    itemDataForm.HyperlinkData = null;
                }
            }

        }

        /// <summary>
        /// 执行超链接
        /// </summary>
        public void HyperlinkInvoke(bool isClick)
        {
            // A click prefers the link on the character under the mouse and marks that character;
            // only when there is none does it fall back to the form-level link.
            if (isClick)
            {//字符信息集点击
                IHyperlinkData data;
                CharInfo charInfo = GetMousePositionCharHyperlink(out data);
                if (charInfo != null && data != null)
                {

                    HyperlinkModule.Instance.InvokeHyperlink(data);
                    LinkHyperlinkCharEffect(data, charInfo);
                }
                else
                {
                    if (HasHyperlink)
                    {
                        HyperlinkModule.Instance.InvokeHyperlink(HyperlinkData);

                    }
                }
            }
            else//鼠標移動
            {
                // On hover while inputting, the link on the character chosen in the text input is
                // invoked and marked; outside input mode the form-level link is invoked.
                if (HasHyperlink)
                {
                    if (FormModule.Instance.IsInputing)
                    {
                        //让字符周围出现反出框
                        CharInfo optionCharInfo2 = FormModule.Instance.FlyingTextInput.GetChooseHyperlinkCharInfo();
                        if (optionCharInfo2 != null && optionCharInfo2.hasHyperlink)
                        {
                            HyperlinkModule.Instance.InvokeHyperlink(optionCharInfo2.hyperlinkInfo.hyperlinkData);
                            LinkHyperlinkCharEffect(optionCharInfo2.hyperlinkInfo.hyperlinkData, optionCharInfo2);
                        }
                    }
                    else
                    {
                        if (HasHyperlink)
                        {
                            HyperlinkModule.Instance.InvokeHyperlink(HyperlinkData);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取鼠标位置处的Hyperlink,没有返回FormItem处的Hyperlink
        /// </summary>
        public IHyperlinkData GetHyperlinkOnMousePos()
        {
            // Looks for a link on the character under the mouse first, then falls back to the
            // form's stored link, which may also be null.
            IHyperlinkData data;
            GetMousePositionCharHyperlink(out data);
            if (data == null)
            {
                data = itemDataForm.HyperlinkData;
            }
            return data;
        }
        public void SetHyperlinkData(IHyperlinkData hyperlinkData)
        {

        }

        public IHyperlinkData GetHyperlinkData()
        {
            return null;
        }

        public IHyperlinkCopyData GetCopyHyperlinkData()
        {
            return null;
        }

        public void DeleteHyperlink()
        {

        }

        #endregion

        #region 表格ObjBorder信息
        public FormOutBorder FormOutBorder
        {
            get => _formOutBorder;
        }

        public bool CanSetHyperlink => false;

        /// <summary>
        /// 初始化表格碰撞体信息
        /// </summary>
        public void InitCollider(Vector2 rect)
        {
            // Only acts on a RectTransform root, so for SVG forms it does nothing. It applies rect
            // as the root size and measures the collider with position and rotation temporarily
            // zeroed, then restores them. The collider is the rect's centre with the size grown by
            // FormBoder. For example, 400 x 200 with a border of (10, 10) gives 410 x 210, and the
            // Vector2-to-Vector3 conversion gives zero depth.
            RectTransform tableRect = TransModel as RectTransform;
            if (tableRect != null)
            {
                // The flag is set first so that later TableSize changes go through UpdateCollider.
                _formOutBorder.HasColliderInitiated = true;

                tableRect.sizeDelta = rect;

                var pos = tableRect.position;
                var rotation = tableRect.rotation;
                //先设置临时变换信息，等计算完碰撞体信息之后再变换回来，避免碰撞体信息计算错误
                tableRect.position = Vector3.zero;
                tableRect.rotation = Quaternion.Euler(Vector3.zero);
                Vector2 outBorderedSize = tableRect.sizeDelta + _formOutBorder.FormBoder;
                Bounds bounds = new Bounds(tableRect.rect.center, outBorderedSize);

                BoxCollider boxCollider1 = TransModel.GetComponent<BoxCollider>();
                if (boxCollider1 != null)
                {
                    boxCollider1.center = bounds.center;
                    boxCollider1.size = bounds.size;
                }

                tableRect.position = pos;
                tableRect.rotation = rotation;
                _formOutBorder.UpdateOutBoder();
            }
        }

        /// <summary>
        /// 更新表格碰撞体信息
        /// </summary>
        public void UpdateCollider()
        {
            // Same bounds rule as InitCollider (rect centre, size plus FormBoder), but it neither
            // resets the transform nor sets the initialisation flag.
            RectTransform tableRect = TransModel as RectTransform;
            if (tableRect != null)
            {
                Vector2 outBorderedSize = tableRect.sizeDelta + _formOutBorder.FormBoder;
                Bounds bounds = new Bounds(tableRect.rect.center, outBorderedSize);

                BoxCollider boxCollider1 = TransModel.GetComponent<BoxCollider>();
                if (boxCollider1 != null)
                {
                    boxCollider1.center = bounds.center;
                    boxCollider1.size = bounds.size;
                }

                _formOutBorder.UpdateOutBoder();
            }
        }
        #endregion

        #region 其他功能
       
        /// <summary>
        /// 该方法不做任何处理
        /// </summary>
        /// <param name="freshItemGrid"></param>
        [Obsolete("Please don't use this.")]
        public void FreshSortingOrder(bool freshItemGrid)
        {

        }

        /// <summary>
        /// Row is 1-based. Row 1 and anything lower use the title colour. Later rows alternate,
        /// starting from IntervalRowColor1: row 2 gives (2 - 1) % 2 = 1, so Color1; row 3 gives
        /// Color2; row 4 gives Color1 again.
        /// </summary>
        public Color32 GetCellColor(int row)
        {
            if (row > 1)
            {
                int diff = (row - 1) % 2;
                if (diff == 1)
                {
                    return itemDataForm.Style.IntervalRowColor1;
                }
                else
                {
                    return itemDataForm.Style.IntervalRowColor2;
                }
            }
            else
            {
                return itemDataForm.Style.TitleRowColor;
            }
        }

        public FormStyle Style
        {
            get => itemDataForm.Style;
            set
            {
                // A null style is ignored and the current one is kept.
                if (value != null)
                {
                    itemDataForm.Style = value;
                }

            }
        }

        /// <summary>
        /// 将某个formItem插入到该formItem中
        /// </summary>
        /// <param name="itemForm"></param>
        [Obsolete("Please don't use this.")]
        public void InsertItemForm(ItemFormComp itemForm)
        {
            // Any active text input is switched off first, and nothing happens without a selected
            // range.
            FormMouseEventHandler formMouseEventHandler = TransModel.GetComponent<FormMouseEventHandler>();
            if (formMouseEventHandler != null)
            {
                formMouseEventHandler.DeactivateInputField();
            }
            FormItemDrag.SelectedItemCellData selectedCellData = FormItemDrag.SelectedCellData;
            if (!selectedCellData.isSelected)
            {
                return;
            }


            int startX = 0, startY = 0, endX = 0, endY = 0;
            // With a single selected cell, the paste starts at that cell, or at its merge father.
            // The table grows to the right and downward until the whole source fits, and the
            // target range becomes exactly the source's size. With a larger selection, the
            // selection itself is the target range and the source repeats over it.
            if (selectedCellData.startRow == selectedCellData.endRow
                && selectedCellData.startCol == selectedCellData.endCol)
            {
                startX = selectedCellData.startCol;
                startY = selectedCellData.startRow;

                int cellRow = selectedCellData.startRow;
                // startX is the 1-based column and startY the 1-based row; a non-zero FatherRow
                // marks a merged child whose 1-based father is at (FatheCol, FatherRow).
                CellData cellData = VerticalContentDataList[startX - 1].FormCellDataList[cellRow - 1];
                if (cellData.FatherRow != 0)
                {
                    startX = cellData.FatheCol;
                    startY = cellData.FatherRow;
                    cellRow = cellData.FatherRow;
                }

                // Example: start column 3 with a 4-column source gives finalX = 6. In a 5-column
                // table, one extra column is inserted, using the last column's width.
                int finalX = startX + itemForm.itemDataForm.ColumnWidthList.Count - 1;
                if (finalX > FormColumnCount)
                {
                    int extraCols = finalX - FormColumnCount;
                    float lastColWidth = itemDataForm.ColumnWidthList[FormColumnCount - 1];
                    FormInsertControl.InsertMoreCol(this, startX + 1, lastColWidth, extraCols, startX, FormInsertDirection.Right);
                }

                // Rows follow the same rule: start row 4, a 3-row source and a 5-row table give
                // finalY = 6, so one row is inserted below.
                int finalY = cellRow + itemForm.itemDataForm.RowHeightList.Count - 1;
                if (finalY > FormRowCount)
                {
                    int extraRows = finalY - FormRowCount;
                    FormInsertControl.InsertMoreRow(this, startY + 1, extraRows, startY, FormInsertDirection.UnderSide);
                }

                endX = startX + itemForm.itemDataForm.ColumnWidthList.Count - 1;
                endY = startY + itemForm.itemDataForm.RowHeightList.Count - 1;
            }
            else
            {
                startX = selectedCellData.startCol;
                startY = selectedCellData.startRow;
                endX = selectedCellData.endCol;
                endY = selectedCellData.endRow;
            }

            // SetItemColSelect and SetItemRowSelect fill these 1-based inclusive bounds from the
            // chosen rectangle; the loops below convert them to 0-based indices.
            int Start_Column = 0, End_Column = 0, Start_Row = 0, End_Row = 0;
            FormInsertControl.SetItemColSelect(this, ref Start_Column, ref End_Column, startX, startY, endX,
                endY);
            FormInsertControl.SetItemRowSelect(this, ref Start_Row, ref End_Row, startX, startY, endX, endY);

            // srcCol and srcRow run through source columns and rows with 1-based wrap-around. The
            // source repeats over a larger selection: a source 2 wide over 5 target columns reads
            // 1,2,1,2,1.
            int srcCol = 1, srcRow = 1;
            for (int x = Start_Column - 1; x < End_Column; x++)
            {
                srcCol %= itemForm.itemDataForm.ColumnWidthList.Count;
                if (srcCol == 0)
                {
                    srcCol = itemForm.itemDataForm.ColumnWidthList.Count;
                }

                // Each target column starts again from source row 1.
                srcRow = 1;
                VerticalContentData copiedVertical = itemForm.VerticalContentDataList[srcCol - 1];
                VerticalContentData currentVertical = VerticalContentDataList[x];

                for (int y = Start_Row - 1; y < End_Row; y++)
                {
                    srcRow %= itemForm.itemDataForm.RowHeightList.Count;
                    if (srcRow == 0)
                    {
                        srcRow = itemForm.itemDataForm.RowHeightList.Count;
                    }

                    CellData cellData = currentVertical.FormCellDataList[y];
                    CellData copiedCellData = copiedVertical.FormCellDataList[srcRow - 1];
                    CellData currentCellData = null;

                    // Final indices are 1-based and start out as the single current cell; they
                    // only widen when the target cell belongs to a merge.
                    int finalStartColIndex = x + 1, finalEndColIndex = x + 1, finalRowIndex = y + 1;


                    // The target cell is a merged child. The father and the merge's far edge are
                    // read before anything changes, and then the father's span is cut short. For a
                    // father above, the span ends just above this row; for example, father row 2
                    // and current row 4 give ContiansAddRow = 2. Otherwise the span ends just left
                    // of this column.
                    if (cellData.FatherRow != 0)
                    {
                        currentCellData =
                            VerticalContentDataList[cellData.FatheCol - 1].FormCellDataList[cellData.FatherRow - 1];
                        finalEndColIndex = cellData.FatheCol + currentCellData.ContiansAddColumn;
                        finalRowIndex = cellData.FatherRow + currentCellData.ContiansAddRow;
                        if (cellData.FatherRow < y + 1)
                        {
                            currentCellData.ContiansAddRow = y + 1 - cellData.FatherRow;
                        }
                        else
                        {
                            currentCellData.ContiansAddColumn = x + 1 - cellData.FatheCol;
                        }
                    }
                    else if (cellData.ContiansAddRow != 0 || cellData.ContiansAddColumn != 0)
                    {
                        currentCellData = cellData;
                    }

                    //真正进行操作
                    //如果是为fatherNode or Normal Node

                    if (currentCellData != null)
                    {
                        // Walks every cell from the current one to the old merge's far edge, using
                        // 0-based i for columns and j for rows, and rewrites the merge links so
                        // the old merge no longer overlaps the pasted rectangle.
                        for (int i = finalStartColIndex - 1; i < finalEndColIndex; i++)
                        {
                            VerticalContentData verticalContentData = VerticalContentDataList[i];
                            for (int j = y; j < finalRowIndex; j++)
                            {
                                CellData cellData1 = verticalContentData.FormCellDataList[j];
                                // Cells inside the pasted rectangle lose all merge links, because
                                // the source cell's links are applied to the target afterwards.
                                if (i >= x && i < End_Column)
                                {
                                    if (j < End_Row)
                                    {
                                        cellData1.FatherRow = 0;
                                        cellData1.FatheCol = 0;
                                        cellData1.ContiansAddRow = 0;
                                        cellData1.ContiansAddColumn = 0;
                                    }
                                    else
                                    {
                                        // Below the rectangle, the first cell in the walked column
                                        // has its links cleared, and the old merge record's spans
                                        // are set to cover from there to the old edge. For
                                        // example, with finalRowIndex 6 and End_Row 4, j = 4 gives
                                        // ContiansAddRow = 6 - 4 - 1 = 1. The other cells below
                                        // point at row End_Row + 1 in column finalStartColIndex.
                                        if (i == finalStartColIndex - 1 && j == End_Row)
                                        {
                                            cellData1.FatherRow = 0;
                                            cellData1.FatheCol = 0;
                                            currentCellData.ContiansAddColumn = finalEndColIndex - i - 1;
                                            currentCellData.ContiansAddRow = finalRowIndex - j - 1;
                                        }
                                        else
                                        {
                                            cellData1.FatherRow = End_Row + 1;
                                            cellData1.FatheCol = finalStartColIndex;
                                        }
                                    }
                                }
                                else if (i < x)
                                {
                                    if (i == finalStartColIndex - 1 && j == y)
                                    {
                                        cellData1.FatherRow = 0;
                                        cellData1.FatheCol = 0;
                                        currentCellData.ContiansAddColumn = x - i;
                                        if (finalRowIndex > End_Row)
                                        {
                                            currentCellData.ContiansAddRow = End_Row - j - 1;
                                        }
                                        else
                                        {
                                            currentCellData.ContiansAddRow = finalRowIndex - j - 1;
                                        }
                                    }
                                    else
                                    {
                                        if (finalRowIndex > End_Row)
                                        {
                                            if (i == finalStartColIndex - 1 && j == End_Row)
                                            {
                                                cellData1.FatherRow = 0;
                                                cellData1.FatheCol = 0;
                                                currentCellData.ContiansAddColumn = finalEndColIndex - i - 1;
                                                currentCellData.ContiansAddRow = finalRowIndex - j - 1;
                                            }
                                            else
                                            {
                                                cellData1.FatherRow = End_Row + 1;
                                                cellData1.FatheCol = finalStartColIndex;
                                            }
                                        }
                                        else
                                        {
                                            cellData1.FatherRow = y + 1;
                                            cellData1.FatheCol = finalStartColIndex;
                                        }
                                    }
                                }
                                else
                                {
                                    // Past the rectangle's right edge, the cell in column
                                    // End_Column (0-based) on the current row has its links
                                    // cleared, and the old merge record's spans are recomputed
                                    // from it. The other cells point either at row End_Row + 1 or
                                    // at column End_Column + 1 on the current row, depending on
                                    // whether the old merge reached below the rectangle.
                                    if (i == End_Column && j == y)
                                    {
                                        cellData1.FatherRow = 0;
                                        cellData1.FatheCol = 0;
                                        currentCellData.ContiansAddColumn = finalEndColIndex - i - 1;
                                        if (finalRowIndex > End_Row)
                                        {
                                            currentCellData.ContiansAddRow = End_Row - j - 1;
                                        }
                                        else
                                        {
                                            currentCellData.ContiansAddRow = finalRowIndex - j - 1;
                                        }
                                    }
                                    else
                                    {
                                        if (finalRowIndex > End_Row)
                                        {
                                            cellData1.FatherRow = End_Row + 1;
                                            cellData1.FatheCol = finalStartColIndex;
                                        }
                                        else
                                        {
                                            cellData1.FatherRow = y + 1;
                                            cellData1.FatheCol = End_Column + 1;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The source's spans are copied and clipped at the rectangle's bottom edge.
                    // For example, y = 2 (row 3) with a source span of 3 gives an end of 6;
                    // clipped to End_Row 5, that leaves ContiansAddRow = 2, covering rows 3 to 5.
                    if (copiedCellData.ContiansAddRow != 0)
                    {
                        int finalXEndIndex = copiedCellData.ContiansAddRow + y + 1;
                        var min1 = Mathf.Min(finalXEndIndex, End_Row);
                        cellData.ContiansAddRow = min1 - y - 1;
                    }

                    // Column spans are clipped the same way, at End_Column.
                    if (copiedCellData.ContiansAddColumn != 0)
                    {
                        int finalXEndIndex = copiedCellData.ContiansAddColumn + x + 1;
                        var min1 = Mathf.Min(finalXEndIndex, End_Column);
                        cellData.ContiansAddColumn = min1 - x - 1;
                    }

                    // Father links keep the same relative offset as in the source. For example,
                    // target row 7 from source row 3, whose father is row 2, gives FatherRow = 7 -
                    // (3 - 2) = 6.
                    if (copiedCellData.FatherRow != 0)
                    {
                        cellData.FatherRow = y + 1 - (srcRow - copiedCellData.FatherRow);
                    }

                    if (copiedCellData.FatheCol != 0)
                    {
                        cellData.FatheCol = x + 1 - (srcCol - copiedCellData.FatheCol);
                    }

                    // The source text is parsed into a new TextInfo and copied into the target's
                    // existing Text object. The cell's bold, italic and colour flags are then
                    // reset.
                    TextInfo textInfo = TextInfo.ParseTextInfo(copiedCellData.CellFillStr.Text);
                    cellData.CellFillStr.Text.CopyFrom(textInfo);

                    cellData.IsSetTextBoldFormat = false;
                    cellData.IsSetTextItalicFormat = false;
                    cellData.IsSetTextColor = false;
                    // Advanced after each cell; the modulo at the top of the next pass wraps it
                    // back into the source's row range.
                    srcRow++;
                }

                srcCol++;
            }

            // The heights and position are recalculated once, after every cell is written, not per
            // cell.
            FormDisplayManager.Instance.RefCellTextHeight(this);
            FormDisplayManager.Instance.ReCalcFormPosition(this, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, false);
        }
        /// <summary>
        /// Writes the same text into every selected cell. A merged child redirects the write to its
        /// father, so a merge partly inside the selection is written once for each of its covered
        /// cells.
        /// </summary>
        public void InsertText(string text)
        {
            FormItemDrag.SelectedItemCellData selectedCellData = FormItemDrag.SelectedCellData;
            if (!selectedCellData.isSelected)
            {
                return;
            }

            // Orders the selection corners. A start column of 5 and an end column of 2 give
            // startCol 2 and endCol 5; equal corners give a single column. Rows are ordered the
            // same way.
            int startCol = selectedCellData.startCol > selectedCellData.endCol ? selectedCellData.endCol : selectedCellData.startCol;
            int endCol = startCol == selectedCellData.startCol ? selectedCellData.endCol : selectedCellData.startCol;
            int startRow = selectedCellData.startRow > selectedCellData.endRow ? selectedCellData.endRow : selectedCellData.startRow;
            int endRow = startRow == selectedCellData.startRow ? selectedCellData.endRow : selectedCellData.startRow;

            // The global text layer name is switched to the form layer while ReplaceText runs,
            // then restored to this saved value.
            var textl = Text3DSetting.TextLayerName;
            Text3DSetting.TextLayerName = FormSetting.FormTextLayerName;
            //本体添加，不走FlyingTextInput
            for (int x = startCol - 1; x < endCol; x++)
            {
                VerticalContentData vertical = VerticalContentDataList[x];
                for (int y = startRow - 1; y < endRow; y++)
                {
                    CellData cellData = vertical.FormCellDataList[y];
                    if (cellData.FatherRow != 0)
                    {
                        CellData fatherCellData = VerticalContentDataList[cellData.FatheCol - 1].FormCellDataList[cellData.FatherRow - 1];
                        ItemText.ReplaceText(text, fatherCellData.CellFillStr.Text);
                    }
                    else
                    {
                        ItemText.ReplaceText(text, cellData.CellFillStr.Text);
                    }
                }
            }
            Text3DSetting.TextLayerName = textl;
            FormDisplayManager.Instance.RefCellTextHeight(this);
            FormDisplayManager.Instance.ReCalcFormPosition(this, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, false);
        }

       /// <summary>
       /// Returns null when there is no drag component or nothing is selected. Otherwise it returns
       /// the cells in the ordered rectangle, column by column. Indices outside VerticalContentList
       /// are skipped, so the list may be shorter than the rectangle, or empty.
       /// </summary>
       public List<FormItem> GetSelectedFormItemList()
        {
            if (FormItemDrag != null)
            {
                FormItemDrag.SelectedItemCellData selectedCellData = FormItemDrag.SelectedCellData;
                if (selectedCellData.isSelected)//选中了区域
                {
                    List<FormItem> selectedItemFormList = new List<FormItem>();
                    int startCol = selectedCellData.startCol >= selectedCellData.endCol ? selectedCellData.endCol : selectedCellData.startCol;
                    int endCol = startCol == selectedCellData.endCol ? selectedCellData.startCol : selectedCellData.endCol;
                    int startRow = selectedCellData.startRow >= selectedCellData.endRow ? selectedCellData.endRow : selectedCellData.startRow;
                    int endRow = startRow == selectedCellData.endRow ? selectedCellData.startRow : selectedCellData.endRow;
                    for (int x = startCol - 1; x < endCol; x++)
                    {
                        for (int y = startRow - 1; y < endRow; y++)
                        {
                            if (x >= 0 && x < VerticalContentList.Count
                                && y>=0&& y < VerticalContentList[x].FormItemList.Count)
                            {
                                FormItem formItem = VerticalContentList[x].FormItemList[y];
                                selectedItemFormList.Add(formItem);
                            }
                        }
                    }

                    return selectedItemFormList;
                }
            }

            return null;
        }

        public override void SyncData()
        {
            // The base sync runs first; Pack then pushes each cell's data and the live transform
            // into itemDataForm.
            base.SyncData();
            Pack();
        }

        /// <summary>
        /// 将所有formCell的数据与该Form数据信息同步
        /// </summary>
        public void Pack()
        {
            // Each cell packs its own data before the form-level transform fields are copied.
            if (VerticalContentList != null)
            {
                foreach (var vertical in VerticalContentList)
                {
                    foreach (var formItem in vertical.FormItemList)
                    {
                        formItem.itemFormCell.Pack();
                    }
                }
            }


            //同步位置信息
            if (TransModel != null)
            {
                // These setters also write back to the transform, but with the values just read
                // from it, so the scene object does not move.
                LocalPosition = TransModel.localPosition;
                LocalRotation = TransModel.localRotation.eulerAngles;
                LocalScale = TransModel.localScale;
                if (TransModel is RectTransform)
                {
                    // Width and Height come from the live rect, replacing any values set through
                    // the properties since the last layout.
                    Width = (TransModel as RectTransform).rect.width;
                    Height = (TransModel as RectTransform).rect.height;
                }

            }

            if (TransModel is RectTransform)
            {
                itemDataForm.AnchoredPosition3D = TransModel.GetComponent<RectTransform>().anchoredPosition3D;
            }
        }
      
        public void ChangetSelectedFormItemTextProperty(RichTextTagType richTagType)
        {
            // Applies the change to the selected cells; with no selection, or an empty one, every
            // cell in the form is changed instead.
            List<FormItem> druggedList = GetSelectedFormItemList();
            if (druggedList != null && druggedList.Count>0)
            {
                foreach (var item in druggedList)
                {
                    item.ChangeTextProperty(richTagType);
                }
            }
            else
            {
                ChangeAllFormItemTextProperty(richTagType);
            }
        }

        public void ChangeAllFormItemTextProperty(RichTextTagType richTagType)
        {
            // Walks every column and every cell; VerticalContentList must already exist, since it
            // is used without a null check.
            foreach (var vertical in VerticalContentList)
            {
                foreach (var item in vertical.FormItemList)
                {
                    item.ChangeTextProperty(richTagType);
                }
            }
        }


        public bool Equal(ItemDataForm lh, ItemDataForm rh)
        {
            // Compares only position, scale and rotation, using Unity's Vector3 equality, which
            // treats vectors within a tiny distance as equal; styles, cell data and links are not
            // compared.
            return lh.LocalPosition==rh.LocalPosition
                && lh.LocalScale==rh.LocalScale
                && lh.LocalRotation==rh.LocalRotation;
        }
        #endregion

        #region 系统回调接口
        internal  void OnEnterPartingLine(GameObject obj,PartingLineType type)
        {
            // Each relay below invokes its delegate only when a listener is attached, so callers
            // can fire events before anything has subscribed.
            if (onEnterPartingLineAction != null)
            {
                onEnterPartingLineAction(obj,type);
            }
        }
         internal void OnExitPartingLine(GameObject obj,PartingLineType type)
        {
            if (onExitPartingLineAction != null)
            {
                onExitPartingLineAction(obj,type);
            }
        }

         internal void OnBeginDragPartingLine(GameObject obj,PartingLineType type)
        {
            if (onBeginDragPartingLineAction != null)
            {
                onBeginDragPartingLineAction(obj,type);
            }
        }
        internal void OnEndDragPartingLine(GameObject obj,PartingLineType type)
        {
            if (onEndDragPartingLineAction != null)
            {
                onEndDragPartingLineAction(obj,type);
            }
        }
        internal void OnEnterBorder(PointerEventData eventData)
        {
            if (onEnterBorderAction != null)
            {
                onEnterBorderAction(eventData);
            }
        }

        internal void OnExitBorder(PointerEventData eventData)
        {
            if (onExitBorderAction != null)
            {
                onExitBorderAction(eventData);
            }
        }

        #endregion
    }
}
