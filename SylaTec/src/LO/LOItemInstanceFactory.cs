/*
 * Builds editor scene instances for the items of one parsed slide page and hands each one to a
 * caller-supplied callback. ParseSlideItem picks a Create method from the item's runtime type. An
 * item carrying a stored NdE3dStr is deserialized straight into its instance and recorded in
 * ActionDataIdDic. Any other item is assembled from its import data with ParseCommonInfo,
 * ParseHyperlink and type-specific parsing, or is rendered to an image or SVG, and some callbacks
 * arrive only after a file is converted, drawn or cached. GetSlideItemParseResultCount walks the
 * same type branches and adds one for each callback the matching Create path is set up to produce.
 * Every imported item shares _zValue, which ParseItemPos advances by OffsetZValue, and page size
 * from PageData centres positions; FilePath should be set before parsing because its extension,
 * folder and name steer several branches.
 */
#pragma warning disable 0414, 1658, 0219, 0169, 0618
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using _3DPPT_IMAGE;
using Newtonsoft.Json;
using PriviZo.ExtendFileData;
using SVGImporter;
using SVGImporter.Data;
using SVGImporter.Utils;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.Hyperlink;
using PriviZo.MediaComponent;
using PriviZo.Model;
using PriviZo.ShapeComponent;
using PriviZo.ThreeDChart;
using PriviZo.WordCloud;
using UnityEngine;
using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.PPTParse;
using PriviZo.UndoRedo;
using GarreLor;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;
using Graphics = System.Drawing.Graphics;
using ShapeArrowType = NSVGImporter.Data.ShapeArrowType;
using FillData = NSVGImporter.Data.FillData;
using FillType = NSVGImporter.Data.FillType;
using FillingType = PriviZo.FlyingText3D.FillingType;
using PriviZo.ParseFileDataAdapter.EffectBgData;
using PriviZo.DynamicNumber;
using LineInfo = PriviZo.PPTParse.LineInfo;
using EffectBackType = PriviZo.FlyingText3D.ItemText.EffectBackTypeEnum;
using GradientColor = PriviZo.FlyingText3D.GradientColor;

namespace SylaTec.LO
{
    public partial class LOItemInstanceFactory
    {
        /// <summary>
        /// Depth step added to _zValue after each item is positioned. The default -0.02 puts every
        /// later item 0.02 further along negative z. OffsetZValue can change it at any time, and
        /// the new step applies from the next positioned item on.
        /// </summary>
        private float _offsetZValue = -0.02f;
        /// <summary>
        /// Running z coordinate for the next positioned item. It starts at 0 and is shared by every
        /// item this factory parses, combo children included. ParseItemPos is the only method here
        /// that changes it.
        /// </summary>
        private float _zValue;
        /// <summary>
        /// Key passed to LORenderProgressManager.GetInstance whenever an item is marked
        /// unsupported, and sent with every SVM render request.
        /// </summary>
        private string _fileId = string.Empty;
        /// <summary>
        /// Sent with the SVM PNG and SVG render requests together with _fileId. The factory does
        /// not read it anywhere else.
        /// </summary>
        private string _pageId = string.Empty;


        /// <summary>
        /// Maps item data Id to instance. Only the branches that rebuild an item from NdE3dStr add
        /// to it, so items assembled from import data never appear here.
        /// </summary>
        Dictionary<string, BaseInstance> ActionDataIdDic = new Dictionary<string, BaseInstance>();

        /// <summary>
        /// Hands out the live dictionary, not a copy. The caller therefore sees items added by
        /// later parsing, and any entry it adds or removes changes what AddActionDataId will
        /// accept.
        /// </summary>
        public Dictionary<string, BaseInstance> GetActionDataDic()
        {

            return ActionDataIdDic;
        }

        /// <summary>
        /// The first instance registered for an id wins. Later duplicates are ignored.
        /// </summary>
        void AddActionDataId(string id, BaseInstance baseInstance)
        {

            // Dictionary rejects a null key, so an instance whose Data.Id is null throws here,
            // before that item's callback runs. ParseSlideItem then logs the exception.
            if (!ActionDataIdDic.ContainsKey(id))
            {
                ActionDataIdDic[id] = baseInstance;
            }
        }
        /// <summary>
        /// 当前页的PageIndex
        /// </summary>
        public int PageIndex
        {
            // Used in this class only to label error log lines. It has no effect on parsing.
            get;
            set;
        }

        /// <summary>
        /// 当前页数据
        /// </summary>
        public LOSlidePageData PageData
        {
            // Only the factory reads it. While it is null, PageWidth, PageHeight and
            // BackgroundStyleImagePath fall back to 0, 0 and an empty string.
            private get;
            set;
        }

        /// <summary>
        /// 当前页的宽
        /// </summary>
        public float PageWidth
        {
            get
            {
                var width = 0f;
                // With no page data the width is 0, so ParseItemPos subtracts nothing and x stays
                // in page coordinates instead of being measured from the page centre.
                if (PageData != null)
                {
                    width = PageData.Width;
                }
                return width;
            }
        }

        /// <summary>
        /// 当前页的高
        /// </summary>
        public float PageHeight
        {
            get
            {
                var height = 0f;
                // Likewise a missing page gives height 0. ParseItemPos then only negates y, so a
                // centre at y 100 ends at -100.
                if (PageData != null)
                {
                    height = PageData.Height;
                }
                return height;
            }
        }

        /// <summary>
        /// 上一页的PageIndex
        /// </summary>
        public int PrevPageIndex
        {
            // Added to the slide number parsed from a slide-jump hyperlink in AdapterHyperlinkData
            // to give the target page index. It must be set before items with such links are
            // parsed. Left at 0, the parsed slide number is used as it is.
            private get;
            set;
        }

        /// <summary>
        /// 当前打开文件全路径
        /// </summary>
        public string FilePath
        {
            // Only the factory reads it. Its extension switches formula and OLE handling, and
            // justified vertical alignment, to the .ppt branches. Its folder resolves relative
            // file links, and its name without extension becomes the temporary output folder in
            // GetSavePath.
            private get;
            set;
        }

        /// <summary>
        /// 背景样式图片路径
        /// </summary>
        public string BackgroundStyleImagePath
        {
            get
            {
                // DrawSvgImage hands this path to SvgDrawer before every SVG draw, so it follows
                // whatever PageData is current at draw time.
                var path = string.Empty;
                if (PageData != null)
                {
                    path = PageData.pageImageFilePath;
                }
                return path;
            }
        }

        /// <summary>
        /// Optional hook. When set, it receives every hyperlink adapted here: the item-level link
        /// in ParseHyperlink, and each text run's link in ParseParagraphRichEffect. When null,
        /// those links stay exactly as adapted.
        /// </summary>
        public IHyperlinkParseRehandler HyperlinkParseRehandler
        {
            get;
            set;
        }

        /// <summary>
        /// Rendering back-end for every ISvger item, filled or outlined text boxes among them. It
        /// gets the background style path and returns its image through a buffer callback. When it
        /// is null, such items produce no image and no callback.
        /// </summary>
        public ISvgDrawer SvgDrawer
        {
            get;
            set;
        }


        /// <summary>
        /// A positive value makes later items step toward positive z instead, and 0 puts every item
        /// at the same depth.
        /// </summary>
        public float OffsetZValue
        {
            get { return _offsetZValue; }
            set { _offsetZValue = value; }
        }

        /// <summary>
        /// Stores only the two ids. PageIndex, PageData, FilePath, PrevPageIndex, the SVG drawer
        /// and the link handler are all set through properties afterwards, before parsing starts.
        /// </summary>
        public LOItemInstanceFactory(string fileId, string pageId)
        {
            _fileId = fileId;
            _pageId = pageId;
        }

        /// <summary>
        /// 获取Item解析的总个数
        /// </summary>
        /// <param name="slideItem"></param>
        /// <returns></returns>
        public int GetSlideItemParseResultCount(LOSlideItemData slideItem)
        {
            // This must stay in step with ParseSlideItem. Each result++ here matches one callback
            // that the matching Create method is expected to invoke.
            int result = 0;
            // Types are tested with is in the same order as ParseSlideItem. An item that matches
            // several types is therefore counted by the first matching branch, exactly where it is
            // also handled.
            if (slideItem is LOSlidePresentationNoteData)
            {
                //逐字稿不生成
            }
            else if (slideItem is LOSlideTextData)
            {
                // A stored text item yields exactly one instance, with no frame image, whatever
                // its fill or outline says.
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
                else
                {
                    var textItem = slideItem as LOSlideTextData;
                    if (!textItem.mathSkip)
                    {
                        // One extra image for the background and border, decided by the same
                        // fill-or-line test that CreateItemText uses before calling RenderByImage.
                        if (textItem.FillInfo.type != FillType.No || textItem.LineInfo.type != LineInfo.LineType.No)
                        {
                            result++;
                        }

                        // The text instance itself, counted for every text item that is not
                        // skipped.
                        result++;
                    }
                }
            }
            else if (slideItem is LOSlideImageData)
            {
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
                else
                {
                    var imageSlideItem = slideItem as LOSlideImageData;
                    // OLE thumbnails and invalid images count zero. A valid image counts one.
                    if (!imageSlideItem.isOleThumb)
                    {
                        if (imageSlideItem.IsValid)
                        {
                            result++;
                        }
                    }
                }
            }
            else if (slideItem is LOSlideOLEObjData)
            {
                // For .ppt files, OLE objects always produce exactly one image. For other files
                // the result depends on whether the resource and thumbnail exist.
                if (Path.GetExtension(FilePath) == ".ppt")
                {
                    result++;
                }
                else
                {
                    var oleObjSlideItem = slideItem as LOSlideOLEObjData;
                    if (!string.IsNullOrEmpty(oleObjSlideItem.ResPath) && File.Exists(oleObjSlideItem.ResPath))
                    {
                        // These tests repeat CreateItemOleObj. A non-.bin resource shown as an
                        // icon counts one, otherwise an existing thumbnail counts one, and
                        // anything else counts zero.
                        if (Path.GetExtension(oleObjSlideItem.ResPath) != ".bin" && oleObjSlideItem.ShowIcon)
                        {
                            result++;
                        }
                        else if (!string.IsNullOrEmpty(oleObjSlideItem.ThumbImagePath) && File.Exists(oleObjSlideItem.ThumbImagePath))
                        {
                            result++;
                        }
                    }
                }
            }
            else if (slideItem is LOSlideModelData)
            {
                //3D模型
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
            }
            else if (slideItem is LOSlideAudioData)
            {
                //Web音频
                string audioResPath;
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    // For a stored item the resource path is read from the deserialized data, as
                    // CreateItemAudio does. The ItemAudio built here is used only to read that
                    // path.
                    var itemAudio = new ItemAudio(DataConvertUtility.ConvertJsonStringToInstance<ItemDataAudio>(slideItem.NdE3dStr));
                    audioResPath = itemAudio.Data.AbsolutePath;
                }
                else
                {
                    // Without stored data the path comes straight from the import data.
                    audioResPath = (slideItem as LOSlideAudioData).ResPath;
                }

                // && binds tighter than ||. The item counts if it has a stored NdE3dStr, or if its
                // resource file exists.
                if (!string.IsNullOrEmpty(audioResPath) && File.Exists(audioResPath) || !string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
            }
            else if (slideItem is LOSlideVideoData)
            {
                //Web视频
                result++;
            }
            else if (slideItem is LOSlideTableData)
            {
                //表格及其样式渲染
                result++;
            }
            else if (slideItem is LOSlideShapeData)
            {
                //两版的形状及其样式的相关渲染
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
                else
                {
                    var shapeSlideItem = slideItem as LOSlideShapeData;
                    if (!shapeSlideItem.mathSkip)
                    {
                        // One image for the shape body, plus one text item when the shape has
                        // text.
                        result++;
                        if (shapeSlideItem.TextInfo != null)
                        {
                            if (!string.IsNullOrEmpty(shapeSlideItem.TextInfo.textContent))
                            {
                                result++;
                            }
                        }
                    }
                }
            }
            else if (slideItem is LOSlideChartData)
            {
                // A chart counts one either way: the stored instance, or the placeholder built by
                // RenderBySVG.
                result++;
            }
            else if (slideItem is LOSlideFormulaData)
            {
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
                else if (!((LOSlideFormulaData)slideItem).mathSkip)
                {
                    // Without stored data, a formula counts one unless mathSkip is set.
                    result++;
                }
            }
            else if (slideItem is LOSlideWordCloudData)
            {
                //词云
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    // Word clouds, like 3D models and dynamic numbers, produce an instance only
                    // from stored data.
                    result++;
                }
            }
            else if (slideItem is LOSlideActionData)
            {
                // CreateItemAction always calls back once with an empty BaseInstance.
                result++;
            }
            else if (slideItem is LOSlideDynamicNumberData)
            {
                // Counted only when stored data exists, which matches CreateItemDynamicNumber.
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    result++;
                }
            }
            else if (slideItem is LOSlideComboData)
            {
                // A combo has no instance of its own. Only its children are counted, however
                // deeply they are nested.
                var comboSlideItem = (slideItem as LOSlideComboData).slideItemList;
                if (comboSlideItem != null)
                {
                    for (int i = 0; i < comboSlideItem.Count; i++)
                    {
                        // Combo groups are counted recursively through their children. A null list
                        // counts zero.
                        result += GetSlideItemParseResultCount(comboSlideItem[i]);
                    }
                }
            }
            // An item type that matches no branch counts zero.
            return result;
        }

        /// <summary>
        /// Each item goes to exactly one Create method, chosen by runtime type, and a type that
        /// matches no branch does nothing. The try also covers callbacks that run synchronously
        /// inside a Create method, so an exception thrown by the caller's action is logged here
        /// too. Callbacks that arrive after this method returns are not covered.
        /// </summary>
        public void ParseSlideItem(LOSlideItemData slideItem, Action<BaseInstance,LOSlideItemData> action = null)
        {
            try
            {
                // Wraps the caller's action so every created instance is reported together with
                // the slide item it came from. Recursive combo calls pass the original action, so
                // children report their own slide item.
                Action<BaseInstance> callback = (ins) =>
                {
                    // With a null action nothing is reported. Items are still built, positioned
                    // and registered, and each imported item still uses up a z slot.
                    action?.Invoke(ins, slideItem);
                };

                if (slideItem is LOSlidePresentationNoteData)
                {
                    // Notes rewrite the item's own TextInfo in place and report null.
                    CreateItemPresentationNote(slideItem, callback);
                }
                else if (slideItem is LOSlideTextData)
                {
                    // Passing true lets a solid fill become the text background colour.
                    // CreateItemShape passes false for shape text.
                    CreateItemText(slideItem,true,callback);
                }
                else if (slideItem is LOSlideImageData)
                {
                    CreateItemImage(slideItem as LOSlideImageData, callback);
                }
                else if (slideItem is LOSlideOLEObjData)
                {
                    CreateItemOleObj(slideItem as LOSlideOLEObjData, callback);
                }
                else if (slideItem is LOSlideModelData)
                {
                    CreateItemModel(slideItem as LOSlideModelData, callback);
                }
                else if (slideItem is LOSlideAudioData)
                {
                    CreateItemAudio(slideItem as LOSlideAudioData, callback);
                }
                else if (slideItem is LOSlideVideoData)
                {
                    CreateItemVideo(slideItem as LOSlideVideoData, callback);
                }
                else if (slideItem is LOSlideTableData)
                {
                    // Tables go through the same stored-or-SVG path as charts.
                    CreateItemForm(slideItem, callback);
                }
                else if (slideItem is LOSlideShapeData)
                {
                    CreateItemShape(slideItem, callback);
                }
                else if (slideItem is LOSlideChartData)
                {
                    CreateItemChart(slideItem, callback);
                }
                else if (slideItem is LOSlideFormulaData)
                {
                    CreateItemFormula(slideItem , callback);
                }
                else if (slideItem is LOSlideWordCloudData)
                {
                    CreateItemWordCloud(slideItem, callback);
                }
                else if (slideItem is LOSlideActionData)
                {
                    CreateItemAction(slideItem, callback);
                }
                else if (slideItem is LOSlideDynamicNumberData)
                {
                    CreateItemDynamicNumber(slideItem, callback);
                }
                else if (slideItem is LOSlideComboData)
                {
                    // A null child list is skipped silently, which gives no callbacks and a count
                    // of zero.
                    var comboSlideItem = (slideItem as LOSlideComboData).slideItemList;
                    if (comboSlideItem != null)
                    {
                        for (int i = 0; i < comboSlideItem.Count; i++)
                        {
                            // Children go through ParseSlideItem again, so nested combos are
                            // flattened to any depth.
                            ParseSlideItem(comboSlideItem[i],action);
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                // Any exception from one item is logged here and swallowed, so one bad item does
                // not stop the rest of the page. Callbacks already fired for that item stay fired.
                Debug.LogErrorFormat("## Uni Error ## Cls:LOItemInstanceFactory Func:CreateSlideItems PageIndex:{0} Info:{1}", PageIndex, e);
            }
        }


        /// <summary>
        /// Builds one text instance and, for a filled or outlined text box, first an image for its
        /// frame. The stored branch returns early. Otherwise the text is parsed into itemDataText,
        /// placed by ParseCommonInfo and given its link. Padding, fill, mirror and shape-text
        /// rotation are then adjusted in that order before the single callback.
        /// </summary>
        void CreateItemText(LOSlideItemData slideItem,bool isShape, Action<BaseInstance> callback = null)
        {

            ItemDataText itemDataText = new ItemDataText();
            BaseInstance item;
            // A stored NdE3dStr is the editor's own serialized item. It is rebuilt directly and
            // registered by id, and all import parsing is skipped.
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                // The deserialized data replaces the empty itemDataText created above, which is
                // then left unused.
                itemDataText = DataConvertUtility.ConvertJsonStringToInstance<ItemDataText>(slideItem.NdE3dStr);
                item = new ItemText(itemDataText);
                AddActionDataId(item.Data.Id, item);
                callback?.Invoke(item);
                return;
            }

            // Built up front so it can be listed as unsupported below. itemDataText keeps being
            // filled through its fields after this.
            item = new ItemText(itemDataText);
            if (slideItem is LOSlideTextData)
            {
                var textItem = slideItem as LOSlideTextData;
                if(textItem.mathSkip)
                {
                    // Skipped text produces nothing at all, not even the frame image.
                    return;
                }
                if (textItem.FillInfo.type != FillType.No || textItem.LineInfo.type != LineInfo.LineType.No)
                {
                    // A filled or outlined text box is drawn twice: once as a unit-square SVG
                    // image for its background and border, and again as the text item below.
                    // GetSlideItemParseResultCount counts both.
                    GenerateRectangleSvger(textItem);
                    RenderByImage(slideItem, callback);
                }

                // Header or footer placeholders and text with image effects are recorded as
                // unsupported. The plain ItemText is the instance that gets listed.
                if(IsHeadFoot(slideItem) || textItem.ImageEffectInfo.hasImageEffect())
                {
                    LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(slideItem, itemList: new List<BaseInstance>() { item });
                }
            }

            // Text parsing applies to every ITexter, so shape text passed in from CreateItemShape
            // also comes through here.
            if (slideItem is ITexter)
            {
                var textInfo = (slideItem as ITexter).TextInfo;
                if (textInfo != null && textInfo.isHeadFoot)
                {
                    // The rect size is copied in by hand here because ParseCommonInfo later writes
                    // into item.Data, and item is about to become the head/foot wrapper.
                    itemDataText.Width = slideItem.rect.width;
                    itemDataText.Height = slideItem.rect.height;

                    var headFootData = new HeadFoot.ItemDataHeadFoot()
                    {
                        textData = itemDataText,
                    };
                    // From here on, item is the head/foot wrapper, not the ItemText that was
                    // registered as unsupported above.
                    item = new HeadFoot.ItemHeadFoot(headFootData);

                    // The head/foot wrapper is built from the unpadded width. The extra 2.5 is
                    // added afterwards, so it applies only to the inner text data.
                    itemDataText.Width += 2.5f;
                }
                // This sets TextDirection, which the padding switch below reads, so it has to run
                // first.
                ParsePPTDataTextInfo(itemDataText, textInfo);
            }

            // Sets position, which uses up one z slot, and overwrites size and rotation from the
            // slide rect. The width and rotation adjustments below build on these values.
            ParseCommonInfo(item, slideItem);

            ParseHyperlink(item, slideItem);

            if (slideItem is IGraphicInfo)
            {
                var graphicInfo = slideItem as IGraphicInfo;

                // PaddingInfo is read straight from the slide item. A direction not listed below
                // leaves the padding at its default.
                PaddingInfo paddingInfo = graphicInfo.PaddingInfo;
                // Vertical text directions map the source padding onto rotated sides.
                // RightToLeft270 and LeftToRight270 rotate it in opposite directions.
                switch (itemDataText.TextDirection)
                {
                    case TextDirection.LeftToRight:
                    case TextDirection.RightToLeft90:
                        itemDataText.Padding.top = paddingInfo.paddingTop;
                        itemDataText.Padding.bottom = paddingInfo.paddingBottom;
                        itemDataText.Padding.left = paddingInfo.paddingLeft;
                        itemDataText.Padding.right = paddingInfo.paddingRight;
                        break;
                    // Top-to-bottom text keeps the source sides unchanged, the same as horizontal
                    // text.
                    case TextDirection.TopToBottom:
                        itemDataText.Padding.top = paddingInfo.paddingTop;
                        itemDataText.Padding.bottom = paddingInfo.paddingBottom;
                        itemDataText.Padding.left = paddingInfo.paddingLeft;
                        itemDataText.Padding.right = paddingInfo.paddingRight;
                        break;
                    // Example: source top 1, right 2, bottom 3 and left 4 give top 4, bottom 2,
                    // left 3 and right 1.
                    case TextDirection.RightToLeft270:
                        itemDataText.Padding.top = paddingInfo.paddingLeft;
                        itemDataText.Padding.bottom = paddingInfo.paddingRight;
                        itemDataText.Padding.left = paddingInfo.paddingBottom;
                        itemDataText.Padding.right = paddingInfo.paddingTop;
                        break;
                    // With the same source values this gives top 2, bottom 4, left 1 and right 3.
                    case TextDirection.LeftToRight270:
                        itemDataText.Padding.top = paddingInfo.paddingRight;
                        itemDataText.Padding.bottom = paddingInfo.paddingLeft;
                        itemDataText.Padding.left = paddingInfo.paddingTop;
                        itemDataText.Padding.right = paddingInfo.paddingBottom;
                        break;
                }

                // With zero left and right padding, the width gets 0.1 extra.
                if (paddingInfo.paddingLeft == 0f && paddingInfo.paddingRight == 0f)
                {
                    itemDataText.Width+= 0.1f;
                }

                // Only the direct text-item path from ParseSlideItem passes true.
                if (isShape)
                {
                    switch (graphicInfo.FillInfo.type)
                    {
                        case FillType.No:
                            break;
                        case FillType.Color:
                            // A solid fill becomes a plain colour rectangle behind the text.
                            // Gradient, texture and hatch fills change nothing here; for text
                            // boxes they appear only in the frame image drawn above.
                            itemDataText.BackColor = graphicInfo.FillInfo.colorInfo.RealColor.ToUnityColor32();
                            itemDataText.effectBackTypeEnum = EffectBackType.PlainColorRect;
                            break;
                        case FillType.Gradient:
                            break;
                        case FillType.Texture:
                            break;
                        case FillType.HatchStyle:
                            break;
                        default:
                            break;
                    }
                }

                // A vertical mirror is applied as a 180° z rotation on top of any existing
                // rotation.
                if (graphicInfo.MirrorInfo.vertical)
                {
                    // Added on top of the rotation that ParseCommonInfo set, so text at 30 degrees
                    // that is mirrored vertically ends at 210.
                    var rotation = itemDataText.LocalRotation;
                    rotation.z += 180f;
                    itemDataText.LocalRotation = rotation;
                }
            }

            if(slideItem is LOSlideShapeData)
            {
                var shapeItem = slideItem as LOSlideShapeData;
                // Text rotation is taken away from the item rotation that ParseCommonInfo already
                // set. This call must therefore come after ParseCommonInfo.
                var itemRot = itemDataText.LocalRotation;
                // Example: an item rotation of 45 with txtRot 90 leaves 45 - 90 = -45.
                itemRot.z -= shapeItem.txtRot;
                itemDataText.LocalRotation = itemRot;
                // Integer division: txtRot values of 90, 270 or -90 give ±1, so width and height
                // are swapped. 0 and 180 give 0 and leave them as they are. Values that are not
                // multiples of 90 are truncated first, so 135 counts as 1.
                var fangxiang = (shapeItem.txtRot) / 90 % 2;
                // Example: txtRot 270 gives 270 / 90 = 3 and 3 % 2 = 1, so a 200 x 50 box becomes
                // 50 x 200. -90 gives -1, which swaps as well.
                if(fangxiang == 1|| fangxiang == -1)
                {
                    var w = itemDataText.Width;
                    itemDataText.Width = itemDataText.Height;
                    itemDataText.Height = w;
                }
            }
            
            // The default padding is captured only after every direction and rotation adjustment
            // above, so it records the final padding.
            itemDataText.defaultPadding.left = itemDataText.padding.left;
            itemDataText.defaultPadding.right = itemDataText.padding.right;
            itemDataText.defaultPadding.top = itemDataText.padding.top;
            itemDataText.defaultPadding.bottom = itemDataText.padding.bottom;
            itemDataText.defaultPadding.hasHorizontalPadding = itemDataText.padding.hasHorizontalPadding;
            itemDataText.defaultPadding.hasVerticalPadding = itemDataText.padding.hasVerticalPadding;
            // This is the one callback for the text itself. It comes after the optional frame
            // image, which was reported earlier.
            callback?.Invoke(item);
        }

        /// <summary>
        /// Checks the presentation class with an exact, case-sensitive match against four values.
        /// Any other item type, or a null class, gives false.
        /// </summary>
        public static bool IsHeadFoot(LOSlideItemData slideItem)
        {
            if (slideItem is LOSlideTextData && new string[] { "date-time", "footer", "page-number", "header" }.Contains(slideItem.presentationClass))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports one image instance. For stored data and for background images, the callback
        /// depends on the image file existing, because GenerateItemPath calls back only for a path
        /// that is on disk. Other images wait for format conversion first.
        /// </summary>
        void CreateItemImage(LOSlideImageData slideItem, Action<BaseInstance> callback = null)
        {
            BaseInstance item;
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                item = new ItemImageComp(DataConvertUtility.ConvertJsonStringToInstance<ItemDataImage>(slideItem.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                // Uses the path from the slide item, not the path held in the deserialized data.
                GenerateItemPath(slideItem.imagePath, (ItemImageComp)item, callback);
            }
            else
            {
                // OLE thumbnails and invalid images produce nothing. This matches the zero count
                // in GetSlideItemParseResultCount.
                if (slideItem.isOleThumb) return;
                if (!slideItem.IsValid) return;

                // Starts with empty data. ParseCommonInfo fills in position, size and rotation
                // next.
                item = new ItemImageComp(new ItemDataImage());

                ItemImageComp imageComponent = (ItemImageComp)item;
                // Every imported image gets the shared confirmation handler, and isParseOrInsert
                // set to true.
                imageComponent.OnShowConfirmUI += ItemImageComp.OnParseItemShowConfirmUI;
                imageComponent.isParseOrInsert = true;

                // Order matters here. ParseMirror flips LocalScale, which ParseCommonInfo leaves
                // alone, and the conversion below reads the width and height set here.
                ParseCommonInfo(imageComponent, slideItem);
                ParseHyperlink(imageComponent, slideItem);
                ParseMirror(imageComponent, slideItem);


                //判断文件中的图片是否有滤镜效果，设置不支持
                if (slideItem.ImageEffectInfo.hasImageEffect())
                {
                    LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(slideItem, itemList: new List<BaseInstance>() { imageComponent });
                }

                //slideItem 是 背景数据
                if (slideItem is LOSlideBackgroundData)
                {
                    // Background images skip format conversion and go straight to path
                    // registration. They are still positioned above and still use up a z slot.
                    GenerateItemPath(slideItem.imagePath, (ItemImageComp)item, callback);
                    return;
                }

                // The image path is registered only after the format conversion calls back.
                // GenerateItemPath then invokes the callback and caches the file.
                ImageEditHandler.ConvertImageFormat(slideItem
                    , item.Data.Width
                    , item.Data.Height
                    , callback: () => {
                // This runs inside the conversion callback, so the instance reaches the caller
                // only once conversion has finished, which may be after ParseSlideItem has
                // returned.
                GenerateItemPath(slideItem.imagePath, imageComponent, callback);
            });
            }
        }

        /// <summary>
        /// Reports an audio instance once its resource has been cached. Stored data supplies the
        /// path. Otherwise settings and icon are parsed from the import data and the source ResPath
        /// is used. With no stored data and no file on disk, nothing is reported.
        /// </summary>
        void CreateItemAudio(LOSlideAudioData audioData, Action<BaseInstance> callback = null)
        {
            BaseInstance item;
            string audioResPath;
            if (!string.IsNullOrEmpty(audioData.NdE3dStr))
            {
                item = new ItemAudio(DataConvertUtility.ConvertJsonStringToInstance<ItemDataAudio>(audioData.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                audioResPath = item.Data.AbsolutePath;
            }
            else
            {
                item = new ItemAudio(new ItemDataAudio());
                ParseCommonInfo(item, audioData);
                ParseAudioSetting(((ItemAudio)item).ItemDataAudio, audioData);
                // Sets iconPath either to the source icon or to a composite with the fill drawn
                // underneath it.
                GenerateAudioIcon(((ItemAudio)item).ItemDataAudio, audioData);
                audioResPath = audioData.ResPath;
            }
            // Same condition as in the counting method. When neither holds, no callback is fired.
            if (!string.IsNullOrEmpty(audioResPath) && File.Exists(audioResPath) || !string.IsNullOrEmpty(audioData.NdE3dStr))
            {
                // Image effects mark the audio item unsupported before caching starts.
                if(audioData.ImageEffectInfo.hasImageEffect())
                {
                    LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(audioData, itemList: new List<BaseInstance>() { item });
                }
                // The callback is deferred until the cache answers. Each returned key becomes
                // ResFile and each value becomes AbsolutePath.
                ResFactory.Instance.SaveLocalResourceToCache(audioResPath, (resDic, errorMsg) =>
                {
                    if (resDic != null)
                    {
                        // If the cache returns several entries, the last one wins.
                        foreach (var res in resDic)
                        {
                            item.Data.ResFile = res.Key;
                            item.Data.AbsolutePath = res.Value;
                        }
                    }

                    // The callback runs after caching, even when resDic is null. In that case the
                    // instance keeps its original path.
                    callback?.Invoke(item);
                });
            }
        }

        /// <summary>
        /// Follows the audio flow for a video that has stored data or an existing file. A video
        /// with neither is reported as a rendered placeholder image instead, which is why the count
        /// method always counts one for it.
        /// </summary>
        void CreateItemVideo(LOSlideVideoData videoData, Action<BaseInstance> callback = null)
        {

            BaseInstance item;
            string videoResPath;
            if (!string.IsNullOrEmpty(videoData.NdE3dStr))
            {
                item = new ItemVideo(DataConvertUtility.ConvertJsonStringToInstance<ItemDataVideo>(videoData.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                videoResPath = item.Data.AbsolutePath;
            }
            else
            {
                item = new ItemVideo(new ItemDataVideo());
                ParseCommonInfo(item, videoData);
                // Copies the play, loop, volume, clipping and cover-image settings.
                ParseVideoSetting(((ItemVideo)item).ItemVideoData, videoData);
                videoResPath = videoData.ResPath;
            }

            // As for audio, && binds first, so a stored item passes even when its saved path no
            // longer exists on disk.
            if (!string.IsNullOrEmpty(videoResPath) && File.Exists(videoResPath) || !string.IsNullOrEmpty(videoData.NdE3dStr))
            {
                if (videoData.ImageEffectInfo.hasImageEffect())
                {
                    LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(videoData, itemList: new List<BaseInstance>() { item });
                }
                ResFactory.Instance.SaveLocalResourceToCache(videoResPath, (resDic, errorMsg) =>
                {
                    if (resDic != null)
                    {
                        foreach (var res in resDic)
                        {
                            // VideoPath and AbsolutePath are both set to the cached path and kept
                            // equal.
                            item.Data.ResFile = res.Key;
                            ((ItemVideo)item).ItemVideoData.VideoPath = item.Data.AbsolutePath = res.Value;
                        }
                    }
                    
                    callback?.Invoke(item);
                });
            }
            else
            {
                //当视频不存在时 渲染一张图片作为占位
                RenderByImage(videoData,callback);
            }
        }

        /// <summary>
        /// 3D models come only from stored data. The instance is reported after LOCacheFileQueue
        /// hands back the cached resource.
        /// </summary>
        void CreateItemModel(LOSlideModelData modelData, Action<BaseInstance> callback = null)
        {
            ItemModel item = null;
            if (!string.IsNullOrEmpty(modelData.NdE3dStr))
            {
                item = new ItemModel(DataConvertUtility.ConvertJsonStringToInstance<ItemDataModel>(modelData.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                // Models are only created from stored data. Without NdE3dStr nothing is produced,
                // which matches the count.
                LOCacheFileQueue<ItemModel>.Enqueue(item, (Dictionary<string, string> resDic, string errorMsg) =>
                {
                    if (resDic != null)
                    {
                        foreach (var res in resDic)
                        {
                            item.Data.ResFile = res.Key;
                            // Doubled slashes are collapsed for the absolute path only. thumbPath
                            // keeps the raw cached value.
                            item.Data.AbsolutePath = res.Value.Replace("//", "/");
                            item.ItemModelData.thumbPath = res.Value;
                        }
                    }

                    // Runs even when resDic is null, and the paths from the stored data are then
                    // kept.
                    callback?.Invoke(item);
                });
            }
        }

        /// <summary>
        /// 表格处理
        /// </summary>
        /// <param name="slideItem"></param>
        /// <param name="callback"></param>
        void CreateItemForm(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            // Stored tables are reported at once. Otherwise RenderBySVG creates a placeholder form
            // item and passes the callback on inside its SVG render request.
            ItemFormComp item = null;
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                item = new ItemFormComp(DataConvertUtility.ConvertJsonStringToInstance<ItemDataForm>(slideItem.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                callback?.Invoke(item);
            }
            else
            {
                RenderBySVG<LOSlideTableData>(slideItem as LOSlideTableData, callback);
            }
        }

        /// <summary>
        /// Renders a shape body as an image and, when the shape has text, a text item on top of it,
        /// so there can be up to two callbacks. A stored shape returns a single ItemShape2D
        /// instead.
        /// </summary>
        void CreateItemShape(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            if (slideItem is LOSlideShapeData)
            {
                var shapeSlideItem = slideItem as LOSlideShapeData;
                ItemShape2D item = null;
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    item = new ItemShape2D(DataConvertUtility.ConvertJsonStringToInstance<ItemDataShape2D>(slideItem.NdE3dStr));
                    AddActionDataId(item.Data.Id, item);
                    callback?.Invoke(item);
                    return;
                }
                // Skipped shapes produce neither the image nor the text.
                if(shapeSlideItem.mathSkip)
                {
                    return;
                }
            }

            // The shape body is always rendered as an image first. Its text, if any, becomes a
            // separate text item on top.
            RenderByImage(slideItem, callback);

            if (slideItem is ITexter)
            {
                var texter = slideItem as ITexter;
                if (texter.TextInfo != null )
                {
                    // Empty text gives no text item, the same rule the count method applies.
                    if (!string.IsNullOrEmpty(texter.TextInfo.textContent))
                    {
                        //修改LOSlideShapeData报错 所以区分
                        if (slideItem is LOSlideShapeData)
                        {
                            var shapeSlideItem = slideItem as LOSlideShapeData;
                            // ApplyTextArea changes slideItem.rect in place after RenderByImage
                            // has already positioned the image from it. Only the text item
                            // therefore gets the narrowed rect. Parsing the same shape again would
                            // shift the rect a second time.
                            if (shapeSlideItem.textArea != MRectF.Empty)
                            {
                                //坐标系中的坐标切换
                                ApplyTextArea(shapeSlideItem.textArea, ((LOSlideShapeData)slideItem).rotation, ref slideItem.rect);
                            }
                        }
                        // isShape is false, so the shape's fill is not copied again as a text
                        // background colour, because the image already shows it.
                        CreateItemText(slideItem,false, callback);
                    }
                }
            }
        }


        void CreateItemWordCloud(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            // Without stored data there is no instance and no callback.
            ItemWordCloud item = null;
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                item = new ItemWordCloud(DataConvertUtility.ConvertJsonStringToInstance<ItemDataWordCloud>(slideItem.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                callback?.Invoke(item);
            }
        }

        void CreateItemAction(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            // A placeholder with no data, whose only use is the callback.
            var baseIns = new BaseInstance();
            // Invoked without a null check, so a null callback throws here. That exception is
            // caught in ParseSlideItem.
            callback(baseIns);
        }

        void CreateItemDynamicNumber(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            ItemDynamicNumber item = null;
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                item = new ItemDynamicNumber(DataConvertUtility.ConvertJsonStringToInstance<ItemDynamicNumberData>(slideItem.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                callback?.Invoke(item);
            }
        }

        void CreateItemPresentationNote(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            // The note's own TextInfo is rewritten in place, so parsing the same note twice wraps
            // its text twice.
            var pnData = slideItem as LOSlidePresentationNoteData;
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                // Stored notes text replaces the content as it is. Otherwise formatting is
                // expressed as rich-text tags, with size outermost. For example, bold 18pt "Hi"
                // becomes <size=18><B>Hi</B></size>.
                pnData.TextInfo.textContent = slideItem.NdE3dStr;
            }
            else
            {
                if (pnData.TextInfo.isTextBold)
                {
                    pnData.TextInfo.textContent = "<B>" + pnData.TextInfo.textContent + "</B>";
                }
                if (pnData.TextInfo.isTextUnderLine)
                {
                    pnData.TextInfo.textContent = "<U>" + pnData.TextInfo.textContent + "</U>";
                }
                // Tags nest in this order, so bold, underlined italic 12pt "A" becomes
                // <size=12><I><U><B>A</B></U></I></size>.
                if (pnData.TextInfo.isTextItalic)
                {
                    pnData.TextInfo.textContent = "<I>" + pnData.TextInfo.textContent + "</I>";
                }
                // The size tag is always added, even when no style flag is set.
                pnData.TextInfo.textContent = string.Format("<size={0}>{1}</size>", pnData.TextInfo.textFontSize, pnData.TextInfo.textContent);
            }

            // Notes never produce a scene item. The callback receives null, and the count method
            // counts them as zero.
            callback(null);
        }

        /// <summary>
        /// A stored chart is reported at once. Any other chart goes to RenderBySVG.
        /// </summary>
        void CreateItemChart(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            if (slideItem == null)
            {
                return;
            }

            ItemChart item = null;
            if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
            {
                item = new ItemChart(DataConvertUtility.ConvertJsonStringToInstance<ItemDataChart>(slideItem.NdE3dStr));
                AddActionDataId(item.Data.Id, item);
                callback?.Invoke(item);
            }
            else
            {
                RenderBySVG<LOSlideChartData>(slideItem as LOSlideChartData, callback);
            }
        }

        /// <summary>
        /// There are three outcomes: a stored formula reported after caching, a .ppt formula drawn
        /// as an image, or an SVG placeholder when mathSkip is false.
        /// </summary>
        void CreateItemFormula(LOSlideItemData slideItem, Action<BaseInstance> callback = null)
        {
            if (slideItem is LOSlideFormulaData)
            {
                ItemMathComp item = null;
                if (!string.IsNullOrEmpty(slideItem.NdE3dStr))
                {
                    item = new ItemMathComp(DataConvertUtility.ConvertJsonStringToInstance<ItemDataMath>(slideItem.NdE3dStr));
                    AddActionDataId(item.Data.Id, item);
                    // Stored formulas recache their resource before the callback, like audio.
                    ResFactory.Instance.SaveLocalResourceToCache(item.Data.AbsolutePath, (resDic, errorMsg) =>
                    {
                        if (resDic != null)
                        {
                            foreach (var res in resDic)
                            {
                                item.Data.ResFile = res.Key;
                                item.Data.AbsolutePath = res.Value;
                            }
                        }

                        callback?.Invoke(item);
                    });
                    return;
                }

                // For .ppt files, mathSkip is not consulted. Other files honour it below.
                var formulaData = slideItem as LOSlideFormulaData;
                //WPS解析公式不支持 要生成为图片
                if (Path.GetExtension(FilePath) == ".ppt")
                {
                    // The image item is positioned here, using up a z slot, and DrawOleObject
                    // receives it along with the callback.
                    var imageItem = new ItemImageComp(new ItemDataImage());
                    ParseCommonInfo(imageItem, slideItem);
                    DrawOleObject(slideItem, imageItem, callback);
                }
                else
                {
                    if (formulaData.mathSkip == false)
                    {
                        RenderBySVG<LOSlideFormulaData>(formulaData, callback);
                    }
                }
            }
        }

        /// <summary>
        /// Reports an OLE object as one of three things: an image for .ppt files, an embedded-file
        /// item when a non-.bin resource is shown as an icon, or its thumbnail image, which is also
        /// marked unsupported.
        /// </summary>
        void CreateItemOleObj(LOSlideOLEObjData oleData, Action<BaseInstance> callback = null)
        {
            // For .ppt files, OLE objects are always rendered as images through DrawOleObject,
            // with no file checks.
            if(Path.GetExtension(FilePath) == ".ppt")
            {
                //目前只有ppt支持自定义填充
                var imageItem = new ItemImageComp(new ItemDataImage());
                ParseCommonInfo(imageItem, oleData);
                ParseHyperlink(imageItem, oleData);

                DrawOleObject(oleData, imageItem, callback);
            }
            else
            {
                // Outside .ppt files, an empty or missing ResPath yields only a warning and no
                // instance.
                if (!string.IsNullOrEmpty(oleData.ResPath) && File.Exists(oleData.ResPath))
                {
                    // Non-.bin resources shown as icons become an embedded-file item. Otherwise
                    // the thumbnail is shown and marked unsupported.
                    if (Path.GetExtension(oleData.ResPath) != ".bin" && oleData.ShowIcon)
                    {
                        // Reported at once, with the resource path set on it.
                        var item = new ItemExtendFile();
                        ParseCommonInfo(item, oleData);
                        item.SetFilePath(oleData.ResPath);

                        callback?.Invoke(item);
                    }
                    else if (!string.IsNullOrEmpty(oleData.ThumbImagePath) && File.Exists(oleData.ThumbImagePath))
                    {
                        // The thumbnail is used as the image, converted first to the object's rect
                        // size.
                        var item = new ItemImageComp(new ItemDataImage());
                        ParseCommonInfo(item, oleData);

                        //处理显示大小
                        ImageEditHandler.ConvertImageFormat(oleData, width: oleData.rect.width, height: oleData.rect.height, callback: () =>
                        {
                            // Path registration, unsupported marking and the warning all wait for
                            // the conversion callback.
                            GenerateItemPath(oleData.ThumbImagePath, item, callback);
                            LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(oleData, itemList: new List<BaseInstance>() { item });
                            Debug.LogWarning("暂不支持显示.bin文件的插入对象");
                        });
                    }
                }
                else
                {
                    // No callback is made here, which matches the zero count for this case.
                    Debug.LogWarning("插入对象的路径不存在:" + oleData.ResPath);
                }
            }
        }

        /// <summary>
        /// Copies placement from the slide rect into item.Data: the centre position from
        /// ParseItemPos, which advances the shared z, then width, height and z rotation. Each
        /// imported instance passes through here once and so uses one z slot. Stored instances skip
        /// it and use none.
        /// </summary>
        void ParseCommonInfo(BaseInstance item, LOSlideItemData slideItem)
        {
            // Both arguments must be non-null or this throws. A null item.Data is silently
            // skipped.
            if (item != null && slideItem != null)
            {
                BaseData itemData = item.Data;
                if (itemData != null)
                {
                    itemData.LocalPosition = ParseItemPos(slideItem);
                    itemData.Width = slideItem.rect.width;
                    itemData.Height = slideItem.rect.height;
                    // Only z rotation comes from the source. x and y stay 0.
                    itemData.LocalRotation = new Vector3(0, 0, slideItem.rotation);
                }
            }
            else
            {
                throw new Exception("## Uni Exception ## Cls:LOItemInstanceFactory Func:ParseCommonInfo Exception:ItemData or slideItem is null");
            }
        }

        /// <summary>
        /// Applies only when the instance can hold a link and the slide item can carry one. The
        /// final link data, whatever its source, goes to HyperlinkParseRehandler when one is set.
        /// </summary>
        void ParseHyperlink(BaseInstance item, LOSlideItemData slideItem)
        {
            if (item is IHyperlinkInstance && slideItem is IHyperlinker)
            {
                var hyperlinker = slideItem as IHyperlinker;
                // Without a link of its own the item is left as it is: a text keeps its runs' links.
                var shapeHyperlink = AdapterHyperlinkData(hyperlinker.HyperlinkInfo);
                if (shapeHyperlink != null)
                {
                    (item as IHyperlinkInstance).SetHyperlinkData(shapeHyperlink);
                }
                // Whatever the instance now holds is read back, so a link it already had is passed
                // on as well.
                var data = (item as IHyperlinkInstance).GetHyperlinkData();
                if (data != null)
                {
                    if (HyperlinkParseRehandler != null)
                    {
                        HyperlinkParseRehandler.Handle(data);
                    }
                }
            }
        }

        /// <summary>
        /// Flips the signs of the existing LocalScale, so mirroring an axis that is already
        /// mirrored restores it.
        /// </summary>
        void ParseMirror(BaseInstance item, LOSlideItemData slideItem)
        {
            if (item != null && slideItem is IGraphicInfo)
            {
                var itemGraphic = slideItem as IGraphicInfo;
                var scale = item.Data.LocalScale;
                if (itemGraphic.MirrorInfo.horizontal)
                {
                    // Mirroring flips the scale sign, so a horizontal mirror gives scale.x = -1 on
                    // a unit scale.
                    scale.x *= -1f;
                }
                if (itemGraphic.MirrorInfo.vertical)
                {
                    scale.y *= -1f;
                }
                item.Data.LocalScale = scale;
            }
        }

        /// <summary>
        /// Returns the item's centre in scene space, measured from the page centre with y pointing
        /// up, and uses up the next z depth.
        /// </summary>
        Vector3 ParseItemPos(LOSlideItemData slideItem)
        {
            float width = slideItem.rect.width;
            float height = slideItem.rect.height;
            float x = slideItem.rect.x;
            float y = slideItem.rect.y;
            float rotation = slideItem.rotation;

            float posX = 0f;
            float posY = 0f;

            // Only exactly zero takes this branch. A rotation of 360 goes through the rotated
            // branch and still gives the unrotated centre: for 100x100 it adds 50 to x and 50 to
            // y.
            if (rotation == 0)
            {
                posX = x + width * 0.5f;
                posY = y + height * 0.5f;
            }
            else
            {
                // Rotated items: the rect's (x, y) is treated as the rotated top-left corner, and
                // the centre is found by walking half the diagonal from it. angle is the
                // diagonal's angle from the vertical axis. For a 100x100 rect, angle = 45 and
                // radius is about 70.7.
                var angle = Mathf.Atan2(width, height) * Mathf.Rad2Deg;
                // The radius is half the diagonal, which is the distance from the corner to the
                // centre.
                var radius = Mathf.Sqrt(width * width + height * height) * 0.5f;
                if (rotation > 0)
                {
                    // Positive rotations are moved into (-360, 0] so that newAngle is always a
                    // clockwise magnitude in [0, 360). For example, 30 becomes -330 and then
                    // newAngle is 330.
                    rotation -= 360f;
                }
                var newAngle = Mathf.Abs(rotation);
                // These are exact float comparisons, so only an exact match takes this branch. Any
                // other angle falls through to the sin/cos formula below.
                if (newAngle == 90 + angle || newAngle == 270 + angle)
                {
                    if (newAngle == 90 + angle)
                    {
                        // The general formula gives the same result here: sin(-90°) = -1 and
                        // cos(-90°) = 0 put the centre at (x - radius, y).
                        posX = x - radius;
                    }
                    else
                    {
                        // Likewise angle - newAngle = -270 gives a sine of 1 and a cosine of 0, so
                        // the centre is at (x + radius, y).
                        posX = x + radius;
                    }
                    posY = y;
                }
                else
                {
                    // Example: a 100x100 rect rotated 90 has newAngle 270, so angle - newAngle =
                    // -225. That gives posX = x + 50 and posY = y - 50.
                    posX = x + Mathf.Sin(Mathf.Deg2Rad * (angle - newAngle)) * radius;
                    posY = y + Mathf.Cos(Mathf.Deg2Rad * (angle - newAngle)) * radius;
                }
            }
            // Converts from page coordinates (origin top-left, y down) to scene coordinates
            // (origin at page centre, y up). On a 960x540 page, a centre at (480, 100) maps to (0,
            // 170).
            float px = posX - PageWidth / 2;

            // Both branches evaluate to PageHeight / 2 - posY. The split does not change the
            // result.
            float py = posY > PageHeight / 2 ? -(posY - PageHeight / 2) : PageHeight / 2 - posY;
            // Built from the current _zValue before it advances, so the first positioned item sits
            // at z 0 and the second at -0.02.
            var pos = new Vector3(px, py, _zValue);
            // Each call pushes the next item further along z by _offsetZValue (-0.02 by default).
            // Later items therefore stack in front of earlier ones, and calling this more than
            // once per item uses up extra depth slots.
            _zValue += _offsetZValue;

            return pos;
        }

        /// <summary>
        /// Copies text, paragraph layout, direction, default run style, per-run effects, alignment
        /// and fit mode from the import text info into the item data. Later steps deliberately
        /// override earlier ones.
        /// </summary>
        void ParsePPTDataTextInfo(ItemDataText itemDataText, TextStandardInfo textInfo)
        {
            itemDataText.Text = textInfo.textContent;

            // The paragraphs must be built before the per-character effects below, which index
            // ParagraphInfo[i] in the same order as textParagraphInfoList.
            itemDataText.ParagraphInfo = ParseParagraph(textInfo, itemDataText.Text);

            // The wrap option is taken over directly as the infinite-line-width flag.
            itemDataText.IsInfinityLineWidth = textInfo.wrapOption;


            itemDataText.ColumnCount = textInfo.textColumnNumber;
            itemDataText.ColumnInterval = textInfo.textColumnSpace;

            // An orientation not listed here keeps the item's existing direction. verticalLayout
            // further down can still override the result.
            switch (textInfo.textOrientation)
            {
                case TextOrientationType.Horizontal:
                    itemDataText.TextDirection = TextDirection.LeftToRight;
                    break;
                case TextOrientationType.Vertical:
                    itemDataText.TextDirection = TextDirection.TopToBottom;
                    break;
                case TextOrientationType.Vertical270:
                    itemDataText.TextDirection = TextDirection.LeftToRight270;
                    break;
                case TextOrientationType.WordArtVertical:
                    itemDataText.TextDirection = TextDirection.RightToLeft270;
                    break;
                case TextOrientationType.EastAsianVertical:
                    itemDataText.TextDirection = TextDirection.RightToLeft90;
                    break;
            }


            // These are item-wide defaults. Per-run values set in ParseParagraphRichEffect, and
            // the single-run case below, can replace them.
            itemDataText.RichInfo.size = textInfo.textFontSize;
            itemDataText.RichInfo.fontFamilyName = textInfo.textFont;
            // The source letter spacing is divided by 1000 before the centimetre-to-pixel
            // conversion. For example, 500 becomes 0.5 cm.
            itemDataText.RichInfo.characterSpacing = ParagraphUnitConverter.CentimeterToPixel(textInfo.letterSpacing / 1000f);
            itemDataText.RichInfo.color = (Color32)ColorTool.HexToColor(textInfo.textColor);

            // An empty value, or the literal "transparent", gives a clear background.
            if (!string.IsNullOrEmpty(textInfo.textBackGroundColor) && textInfo.textBackGroundColor != "transparent")
            {
                itemDataText.RichInfo.backgroundColor = (Color32)ColorTool.HexToColor(textInfo.textBackGroundColor);
            }
            else
            {
                itemDataText.RichInfo.backgroundColor = (Color32)Color.clear;
            }

            itemDataText.RichInfo.isShadow = textInfo.isTextShadowed;
            itemDataText.RichInfo.isBold = textInfo.isTextBold;
            itemDataText.RichInfo.isUnderline = textInfo.isTextUnderLine;
            itemDataText.RichInfo.isStrike = textInfo.isTextStrikethrough;
            itemDataText.RichInfo.isItalic = textInfo.isTextItalic;

            //这里独立出来，为了保证上面的设置是生效的，里面有部分复写
            for (int i = 0; i < textInfo.textParagraphInfoList.Count; i++)
            {
                // ParagraphInfo was built with one paragraph per list entry, so both lists share
                // the index i.
                for (int j = 0; j < textInfo.textParagraphInfoList[i].charAttrSetList.Count; j++)
                {
                    ParseParagraphRichEffect(itemDataText.ParagraphInfo[i], textInfo.textParagraphInfoList[i].charAttrSetList[j], textInfo);
                }
            }

            // Vertical layout wins over whatever the orientation switch chose above.
            if (textInfo.verticalLayout)
            {
                itemDataText.TextDirection = TextDirection.TopToBottom;
            }

            // Vertical alignment is set only when both alignments are present. Otherwise it keeps
            // its default.
            if (!string.IsNullOrEmpty(textInfo.textVerticalAlign) && !string.IsNullOrEmpty(textInfo.textHorizontalAlign))
            {
                // Justified text counts as centred for vertical alignment only in .ppt files.
                if (textInfo.textHorizontalAlign == "center" || (textInfo.textHorizontalAlign == "justify" && Path.GetExtension(FilePath) == ".ppt"))
                {
                    // Centred text uses the Middle variants, so "bottom" gives MiddleBottom. An
                    // unknown vertical value leaves the alignment unchanged.
                    switch (textInfo.textVerticalAlign)
                    {
                        case "top":
                            itemDataText.VerticalAlign = VerticalAlign.MiddleTop;
                            break;
                        case "middle":
                            itemDataText.VerticalAlign = VerticalAlign.MiddleCenter;
                            break;
                        case "bottom":
                            itemDataText.VerticalAlign = VerticalAlign.MiddleBottom;
                            break;
                    }
                }
                else
                {
                    // Any other horizontal alignment maps "top", "middle" and "bottom" to Top,
                    // Center and Bottom.
                    switch (textInfo.textVerticalAlign)
                    {
                        case "top":
                            itemDataText.VerticalAlign = VerticalAlign.Top;
                            break;
                        case "middle":
                            itemDataText.VerticalAlign = VerticalAlign.Center;
                            break;
                        case "bottom":
                            itemDataText.VerticalAlign = VerticalAlign.Bottom;
                            break;
                    }
                }
            }

            // Default and flexible arrangement both map to Button. Only adjusted font size maps to
            // Show, and any other value keeps the existing setting.
            switch (textInfo.textBoxArrangementType)
            {
                case TextBoxArrangementType.Default:
                    itemDataText.TextAdaption = TextAdaption.Button;
                    break;
                case TextBoxArrangementType.FlexibleAdjustment:
                    itemDataText.TextAdaption = TextAdaption.Button;
                    break;
                case TextBoxArrangementType.AdjustedFontSize:
                    itemDataText.TextAdaption = TextAdaption.Show;
                    break;
            }

            //设置默认的文本属性
            if (textInfo.textParagraphInfoList.Count == 1 && textInfo.textParagraphInfoList[0].charAttrSetList.Count == 1)
            {
                // With exactly one paragraph holding one run, the run's size and fill colour
                // become the item defaults. The size is taken as it is, without the fontScale that
                // is applied per character.
                var charAttr = textInfo.textParagraphInfoList[0].charAttrSetList[0];
                itemDataText.RichInfo.size = charAttr.size;
                itemDataText.RichInfo.color = charAttr.FillInfo.colorInfo.RealColor.ToUnityColor32();
            }

            // Only the exact warp value "textPlain" turns on FillFull.
            if (textInfo.prstTxWarp == "textPlain")
            {
                itemDataText.FillFull = true;
            }
        }

        /// <summary>
        /// Applies one character run to the characters of its paragraph: link, size, spacing, fill,
        /// background, font, outline, underline, strikethrough, style flags and super/subscript
        /// offset.
        /// </summary>
        void ParseParagraphRichEffect(Paragraph paragraph, CharAttrSet charAttr, TextStandardInfo textInfo)
        {
            // The run's endIndex is exclusive here, while ParseParagraph treats a paragraph's
            // endIndex as inclusive. Example: with a paragraph starting at 10 and a run from 12 to
            // 15, charInfos 2, 3 and 4 are covered. An index past the paragraph's characters stops
            // the loop.
            var charInfoAry = new List<CharInfo>();
            //只改变一个samepleString的大小
            for (int m = charAttr.startIndex - paragraph.startIndex; m < charAttr.endIndex - paragraph.startIndex; m++)
            {
                if (m >= paragraph.charInfos.Count)
                {
                    break;
                }

                charInfoAry.Add(paragraph.charInfos[m]);
            }

            // Adapted once per run and shared by all of the run's characters. The rehandler also
            // sees it only once per run.
            var hyperlinkData = AdapterHyperlinkData(charAttr.HyperlinkInfo);
            if (hyperlinkData != null)
            {
                if (HyperlinkParseRehandler != null)
                {
                    HyperlinkParseRehandler.Handle(hyperlinkData);
                }
            }

            for (int l = 0; l < charInfoAry.Count; l++)
            {
                var charInfo = charInfoAry[l];
                // Every character gets a fresh, unclicked link entry, whose link data is null when
                // the run has no link.
                charInfo.hyperlinkInfo = new CharHyperlinkInfo() { isClicked = false, hyperlinkData = hyperlinkData };

                // Font size is scaled by fontScale and rounded to whole points. For example, 18 ×
                // 0.9 = 16.2 becomes 16.
                charInfo.richInfo.size = Mathf.Round(charAttr.size * textInfo.fontScale);
                // The same spacing conversion as the item default, applied per character.
                charInfo.richInfo.characterSpacing = ParagraphUnitConverter.CentimeterToPixel(charAttr.letterSpacing / 1000f);

                // A fill type not listed here leaves the character's filling unchanged.
                switch (charAttr.FillInfo.type)
                {
                    case FillType.No:
                        charInfo.richInfo.textFilling.fillingType = FillingType.None;
                        break;
                    case FillType.Color:
                        charInfo.richInfo.textFilling.fillingType = FillingType.SolidFilling;
                        charInfo.richInfo.textFilling.color = charAttr.FillInfo.colorInfo.RealColor.ToUnityColor32();
                        break;
                    case FillType.Gradient:
                        charInfo.richInfo.textFilling.fillingType = FillingType.GradientFilling;
                        var gradientInfo = charAttr.FillInfo.gradientInfo;
                        var gradientColor = new GradientColor() { aperture = new List<GradientAperture>() };
                        charInfo.richInfo.textFilling.gradientColor = gradientColor;
                        gradientColor.angle = gradientInfo.angle;
                        // Stops keep their source order and positions. A null stop list leaves a
                        // gradient with no stops.
                        if (gradientInfo.gradientPropList != null)
                        {
                            for (int k = 0; k < gradientInfo.gradientPropList.Count; k++)
                            {
                                var singleGradientInfo = gradientInfo.gradientPropList[k];
                                gradientColor.aperture.Add(new GradientAperture()
                                {
                                    color = singleGradientInfo.colorInfo.RealColor.ToUnityColor32(),
                                    position = singleGradientInfo.position
                                });
                            }
                        }
                        break;
                    case FillType.Texture:
                        charInfo.richInfo.textFilling.fillingType = FillingType.Texture;
                        var imagePath = charAttr.FillInfo.imagePath;
                        // A missing or empty image path keeps the Texture filling type but
                        // attaches no texture.
                        if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                        {
                            // These DPI defaults of 1 are replaced once the image has been read.
                            float single = 1;
                            float single1 = 1;
                            try
                            {
                                using (var imageBitmap = System.Drawing.Image.FromFile(imagePath))
                                {
                                    Bitmap bitmap;
                                    // Vector metafiles are rasterized and saved, so the texture
                                    // path points at a bitmap.
                                    if (imageBitmap is Metafile)
                                    {
                                        var size = imageBitmap.PhysicalDimension;
                                        // Metafiles have no pixel size. PhysicalDimension is in
                                        // 0.01 mm, and the factor turns it into 96-dpi pixels:
                                        // 10000 (10 cm) gives 378 px. The rasterized copy replaces
                                        // imagePath.
                                        bitmap = ImageEditHandler.DrawToBitmap(imageBitmap, (int)Math.Ceiling(size.Width * 0.037795f), (int)Math.Ceiling(size.Height * 0.037795f));
                                        // Each conversion writes a new file under the temporary
                                        // folder.
                                        imagePath = GetSavePath("EmtToPic");
                                        bitmap.Save(imagePath);
                                    }
                                    else
                                    {
                                        bitmap = imageBitmap as Bitmap;
                                    }
                                    // Only the image's DPI is read here. It feeds the tile scale
                                    // below.
                                    using (Graphics graphics = Graphics.FromImage(bitmap))
                                    {
                                        single = graphics.DpiX;
                                        single1 = graphics.DpiY;
                                    }
                                    bitmap.Dispose();
                                }

                            }
                            catch (Exception e)
                            {
                                Debug.LogErrorFormat("## Uni Error ## Cls:LOItemInstanceFactory Func:ParseParagraphRichEffect PageIndex:{0} Info:{1}", PageIndex, e);
                                // If the image cannot be read, 72 dpi is assumed, so the tile
                                // scale below is left unchanged.
                                single = single1 = 72;
                            }
                            var texture = new FillingTexture();
                            charInfo.richInfo.textFilling.texture = texture;
                            texture.path = imagePath;
                            // A bitmap transparency of 0.3 gives an alpha of 0.7.
                            texture.alpha = 1f - charAttr.FillInfo.bitmapTransparency;
                            // Only tiled textures get scale, offset and alignment. Stretched
                            // textures keep the defaults.
                            texture.repeat = charAttr.FillInfo.repeat == RepeatType.Tile;
                            if (texture.repeat)
                            {
                                // The tile scale is normalized to 72 dpi. A 144-dpi image with
                                // scaleX 1 gets 0.5.
                                texture.scale = new Vector2(charAttr.FillInfo.scaleX * 72f / single, charAttr.FillInfo.scaleY * 72f / single1);
                                // The y offset is negated because texture space has y pointing up.
                                texture.offset = new Vector2(charAttr.FillInfo.offsetX, -charAttr.FillInfo.offsetY);
                                // The nine source anchors map one to one. An unlisted value keeps
                                // the default alignment.
                                switch (charAttr.FillInfo.align)
                                {
                                    case PriviZo.PPTParse.Align.LeftTop:
                                        texture.align = PriviZo.FlyingText3D.Align.TL;
                                        break;
                                    case PriviZo.PPTParse.Align.Top:
                                        texture.align = PriviZo.FlyingText3D.Align.T;
                                        break;
                                    case PriviZo.PPTParse.Align.RightTop:
                                        texture.align = PriviZo.FlyingText3D.Align.TR;
                                        break;
                                    case PriviZo.PPTParse.Align.Left:
                                        texture.align = PriviZo.FlyingText3D.Align.L;
                                        break;
                                    case PriviZo.PPTParse.Align.Center:
                                        texture.align = PriviZo.FlyingText3D.Align.C;
                                        break;
                                    case PriviZo.PPTParse.Align.Right:
                                        texture.align = PriviZo.FlyingText3D.Align.R;
                                        break;
                                    case PriviZo.PPTParse.Align.LeftBottom:
                                        texture.align = PriviZo.FlyingText3D.Align.BL;
                                        break;
                                    case PriviZo.PPTParse.Align.Bottom:
                                        texture.align = PriviZo.FlyingText3D.Align.B;
                                        break;
                                    case PriviZo.PPTParse.Align.RightBottom:
                                        texture.align = PriviZo.FlyingText3D.Align.BR;
                                        break;
                                }
                            }
                        }
                        break;
                    case FillType.HatchStyle:
                        charInfo.richInfo.textFilling.fillingType = FillingType.Texture;
                        // Hatch patterns are drawn as a 100 x 100 tile from the back colour, fore
                        // colour and style, and repeated at a scale of one.
                        var fillingTexture = new FillingTexture();
                        fillingTexture.repeat = true;
                        fillingTexture.scale = Vector2.one;
                        var imageData = new HatchImageData()
                        {
                            width = 100,
                            height = 100,
                            backColor = charAttr.FillInfo.backColorInfo,
                            foreColor = charAttr.FillInfo.foreColorInfo,
                            style = charAttr.FillInfo.hatchStyle,
                        };
                        IImageDrawer imageDrawer = null;
                        // Android uses an Skia-based drawer. Other platforms draw with
                        // System.Drawing.
                        if (PlatformUtility.IsAndroid)
                        {
                            imageDrawer = new SKImageDrawer() { ImageData = imageData };
                        }
                        else
                        {
                            imageDrawer = new ImageDrawer()
                            {
                                BrushFactory = new BrushFactory(),
                                ImageData = imageData
                            };
                        }

                        // Both branches above assign a drawer, so this test always passes.
                        if (imageDrawer != null)
                        {
                            imageDrawer.Draw((imageBuffer) =>
                            {
                                // The path is set inside the draw callback. If the drawer is
                                // asynchronous, fillingTexture.path is empty until it completes.
                                imagePath = GetSavePath("txtPic", "png");
                                File.WriteAllBytes(imagePath, imageBuffer);
                                fillingTexture.path = imagePath;
                            });
                        }
                        charInfo.richInfo.textFilling.texture = fillingTexture;
                        break;
                }

                // A null value, or the literal "transparent", gives a clear background.
                if (charAttr.backgroundColor != null && charAttr.backgroundColor != "transparent")
                {
                    charInfo.richInfo.backgroundColor = (Color32)ColorTool.HexToColor(charAttr.backgroundColor);
                }
                else
                {
                    charInfo.richInfo.backgroundColor = (Color32)Color.clear;
                }

                if (charAttr.font != null)
                {
                    // Theme font suffixes (body/heading) are stripped so that the bare family name
                    // is used.
                    charInfo.richInfo.fontFamilyName = charAttr.font.Replace("(正文)", string.Empty).Replace("(标题)", string.Empty).Trim();
                }

                charInfo.richInfo.depth = Text3DSetting.Depth;
                // Outline settings apply only when the character already has an outline filling
                // object.
                if (charInfo.richInfo.outlineFilling != null)
                {
                    charInfo.richInfo.outlineFilling.color = charAttr.LineInfo.colorInfo.RealColor.ToUnityColor32();
                    // Outline width is expressed relative to font size. For example, a 2 line on
                    // 20pt text gives 0.1.
                    charInfo.richInfo.outlineFilling.expand = charAttr.LineInfo.width / charAttr.size;
                    // With no line, the outline falls back to the default colour and zero width. A
                    // gradient line changes only the filling type and keeps the solid colour set
                    // above.
                    switch (charAttr.LineInfo.type)
                    {
                        case LineInfo.LineType.No:
                            charInfo.richInfo.outlineFilling.fillingType = FillingType.SolidFilling;
                            charInfo.richInfo.outlineFilling.color = Text3DSetting.OutlineColor;
                            charInfo.richInfo.outlineFilling.expand = 0f;
                            break;
                        case LineInfo.LineType.Single:
                            charInfo.richInfo.outlineFilling.fillingType = FillingType.SolidFilling;
                            break;
                        case LineInfo.LineType.Gradient:
                            charInfo.richInfo.outlineFilling.fillingType = FillingType.GradientFilling;
                            break;
                    }
                }
                charInfo.richInfo.isUnderline = charAttr.isUnderLine;

                if (charAttr.isUnderLine)
                {
                    // Only the exact value "bold" sets the bold underline.
                    charInfo.richInfo.isUnderLineBold = charAttr.underLineWidth == "bold";
                    charInfo.richInfo.underLineType = ParseUnderLineType(charAttr.underLineStyle, charAttr.underLineType);
                    charInfo.richInfo.underLineColor = (Color32)ColorTool.HexToColor(charAttr.underLineColor);
                }

                charInfo.richInfo.isStrike = charAttr.isStrikethrough;
                if (charAttr.isStrikethrough)
                {
                    // Any value other than "single" gives a double strikethrough.
                    charInfo.richInfo.strikeLineType = charAttr.strikeLineType == "single" ? StrikeLineType.Single : StrikeLineType.Double;
                }

                charInfo.richInfo.isBold = charAttr.isBold;
                charInfo.richInfo.isItalic = charAttr.isItalic;
                charInfo.richInfo.isShadow = charAttr.isShadowed;

                // textPosition is a percentage string. "30%" gives 0.3 and "-25%" gives -0.25. A
                // string without a number throws.
                var textPosition = float.Parse(charAttr.textPosition.Split('%')[0]);
                charInfo.richInfo.supSubOffsetPercent = textPosition * 0.01f;
            }
        }

        /// <summary>
        /// Maps the underline style string to a type. "double" upgrades only the solid and wave
        /// styles, and a null or unknown style gives None.
        /// </summary>
        UnderLineType ParseUnderLineType(string underLineStyle, string underLineType)
        {
            UnderLineType type = UnderLineType.None;
            switch (underLineStyle)
            {
                case "none":
                    type = UnderLineType.None;
                    break;
                case "solid":
                    if (underLineType == "double")
                    {
                        type = UnderLineType.Double;
                    }
                    else
                    {
                        type = UnderLineType.Normal;
                    }
                    break;
                case "dash":
                    type = UnderLineType.Dash;
                    break;
                case "dot-dash":
                    type = UnderLineType.DotDash;
                    break;
                case "dot-dot-dash":
                    type = UnderLineType.DotDotDash;
                    break;
                case "dotted":
                    type = UnderLineType.Dotted;
                    break;
                case "long-dash":
                    type = UnderLineType.LongDash;
                    break;
                case "wave":
                    if (underLineType == "double")
                    {
                        type = UnderLineType.WaveDouble;
                    }
                    else
                    {
                        type = UnderLineType.Wave;
                    }
                    break;
                default:
                    type = UnderLineType.None;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Builds one Paragraph per source entry. Each is filled with the characters in its index
        /// range and given its alignment, indent, left margin, spacing and line spacing. List
        /// numbering is attached at the end.
        /// </summary>
        List<Paragraph> ParseParagraph(TextStandardInfo textInfo, string text)
        {
            var paragraphInfo = new List<Paragraph>();
            var jsonTextParagraphInfoList = textInfo.textParagraphInfoList;
            for (int i = 0; i < jsonTextParagraphInfoList.Count; i++)
            {
                var paragraph = new Paragraph();
                // endIndex is inclusive here, and indices past the text end are dropped.
                for (int j = jsonTextParagraphInfoList[i].startIndex; j <= jsonTextParagraphInfoList[i].endIndex; j++)
                {
                    // Stops at the end of the text, so a range running past it is cut short.
                    // startIndex and endIndex below still keep the source values.
                    if (j >= text.Length)
                    {
                        break;
                    }

                    var charInfo = new CharInfo() { charStr = text[j] };
                    // Inserting at charCount appends, which keeps the character order.
                    paragraph.InsertCharInfo(charInfo, paragraph.charCount);

                    // Set on every character. A paragraph with no characters keeps the default.
                    paragraph.isCtrlCHSHeadAndTail = jsonTextParagraphInfoList[i].isCtrlCHSHeadAndTail;
                }

                paragraph.startIndex = jsonTextParagraphInfoList[i].startIndex;
                paragraph.endIndex = jsonTextParagraphInfoList[i].endIndex;

                paragraph.animationId = jsonTextParagraphInfoList[i].xmlId;

                // "none" and "start" both mean left. An unknown or null value falls back to
                // Center.
                switch (jsonTextParagraphInfoList[i].adjust)
                {
                    case "none":
                    case "start":
                        paragraph.justify = Justify.Left;
                        break;
                    case "center":
                        paragraph.justify = Justify.Center;
                        break;
                    case "end":
                        paragraph.justify = Justify.Right;
                        break;
                    case "justify":
                        paragraph.justify = Justify.Justify;
                        break;
                    case "distribute":
                        paragraph.justify = Justify.Full;
                        break;
                    default:
                        paragraph.justify = Justify.Center;
                        break;
                }

                float indentValue = default(float);
                // Example: an indent of -0.456 gives Hanging with a value of 0.46, and 0 gives
                // None with a value of 0.
                if (jsonTextParagraphInfoList[i].textIndent > 0)
                {
                    paragraph.paragraphExtend.specialFormatType = SpecialFormat.FirstLine;
                    // A positive indent is a first-line indent and a negative one is hanging. Both
                    // are stored as a magnitude rounded to 2 decimals.
                    indentValue = Clamp(jsonTextParagraphInfoList[i].textIndent, 2);
                }
                else if (jsonTextParagraphInfoList[i].textIndent < 0)
                {
                    paragraph.paragraphExtend.specialFormatType = SpecialFormat.Hanging;
                    indentValue = Clamp(Mathf.Abs(jsonTextParagraphInfoList[i].textIndent), 2);
                }
                else
                {
                    paragraph.paragraphExtend.specialFormatType = SpecialFormat.None;
                }
                paragraph.paragraphExtend.measurementsValue = indentValue;

                // The left margin is rounded to two decimals but otherwise kept in its source
                // unit.
                float paddingLeft = Clamp(jsonTextParagraphInfoList[i].marginLeft, 2);
                paragraph.paddingLeft = paddingLeft;
                // A positive margin also gives a provisional list level of one per 1.27 cm,
                // rounded to the nearest whole number with ties going to even; a margin worth 2.54
                // cm gives level 2. ParseTextNumber replaces this TextNumber for numbered
                // paragraphs that contain a non-space character.
                if (jsonTextParagraphInfoList[i].marginLeft > 0)
                {
                    paragraph.textNumberInfo = new TextNumber()
                    {
                        ListLevel = Convert.ToInt32(ParagraphUnitConverter.PixelToCentimeter(jsonTextParagraphInfoList[i].marginLeft) / 1.27f)
                    };
                }


                // Before-paragraph and after-paragraph spacing are copied unchanged into both the
                // paragraph and its extension.
                var beforeParagraphLineSpacing = jsonTextParagraphInfoList[i].marginTop;
                paragraph.beforeParagraphLineSpacing = beforeParagraphLineSpacing;
                paragraph.paragraphExtend.beforeParagraphLineSpacing = beforeParagraphLineSpacing;

                var afterParagraphLineSpacing = jsonTextParagraphInfoList[i].marginBottom;
                paragraph.afterParagraphLineSpacing = afterParagraphLineSpacing;
                paragraph.paragraphExtend.afterParagraphLineSpacing = afterParagraphLineSpacing;

                // A fixed line height is a length converted from centimetres to pixels. Otherwise
                // lineHeight is a multiple of the line.
                if (jsonTextParagraphInfoList[i].lineHeightIsFixedValue)
                {
                    paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.AbsoluteValue;
                    paragraph.lineSpacing = ParagraphUnitConverter.CentimeterToPixel(jsonTextParagraphInfoList[i].lineHeight);
                }
                else
                {
                    paragraph.lineSpacing = jsonTextParagraphInfoList[i].lineHeight;
                    // paragraph.lineSpacing is stored in paragraphExtend.lineSpacing, so this
                    // compares the lineHeight just assigned.
                    if (Mathf.Approximately(paragraph.paragraphExtend.lineSpacing, 1f))
                    {
                        paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.Single;
                    }
                    else if (Mathf.Approximately(paragraph.paragraphExtend.lineSpacing, 1.5f))
                    {
                        paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.OneAndAHalf;
                    }
                    else if (Mathf.Approximately(paragraph.paragraphExtend.lineSpacing, 2f))
                    {
                        paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.Double;
                    }
                    else if (Mathf.Approximately(paragraph.paragraphExtend.lineSpacing, 2.5f))
                    {
                        // 2.5 has its own Multiple format.
                        paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.Multiple;
                    }
                    else if (Mathf.Approximately(paragraph.paragraphExtend.lineSpacing, 3f))
                    {
                        paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.Triple;
                    }
                    else
                    {
                        // Any multiple not listed above, such as 1.2, becomes Coefficient.
                        paragraph.paragraphExtend.lineSpacingFormat = LineSpacingFormat.Coefficient;
                    }
                }

                paragraphInfo.Add(paragraph);
            }

            // Numbering runs last because it indexes the finished paragraphs in parallel with the
            // source entries.
            ParseTextNumber(textInfo, paragraphInfo);

            return paragraphInfo;
        }

        /// <summary>
        /// Assigns list numbers by walking the source entries in order and keeping one counter per
        /// list level. Example with NumDot at levels 0, 0, 1, 0: the numbers are 1, 2, 1 and 3,
        /// because returning to level 0 continues its counter.
        /// </summary>
        void ParseTextNumber(TextStandardInfo textInfo, List<Paragraph> paragraphInfo)
        {
            if (textInfo.textParagraphInfoList != null && textInfo.textParagraphInfoList.Count > 0)
            {
                var levelDic = new Dictionary<int, int>();
                int lastLevel = 0;
                var type = TextNumberType.NotSet;
                for (int i = 0; i < textInfo.textParagraphInfoList.Count; i++)
                {
                    var numberInfo = textInfo.textParagraphInfoList[i].numberingInfo;
                    // Unnumbered entries leave type and lastLevel untouched, so a list continues
                    // across them.
                    if (numberInfo == null || string.IsNullOrEmpty(numberInfo.numberType))
                    {
                        continue;
                    }

                    TextNumberType numberType = TextNumberType.NotSet;
                    char symbolChar = '\0';
                    // Two source names map to ChineseNumerals. Any unlisted name is treated as a
                    // bullet symbol.
                    switch (numberInfo.numberType)
                    {
                        case "ea1JpnChsDbPeriod":
                            numberType = TextNumberType.ChineseNumerals;
                            break;
                        case "Lowercase":
                            numberType = TextNumberType.AlphabeticLowercase;
                            break;
                        case "Capital":
                            numberType = TextNumberType.AlphabeticCapital;
                            break;
                        case "RomanNumeral":
                            numberType = TextNumberType.RomanNumeral;
                            break;
                        case "CircleNumber":
                            numberType = TextNumberType.CircleNumer;
                            break;
                        case "LowercaseRightParenthesis":
                            numberType = TextNumberType.RightParenthesisNumerLowercase;
                            break;
                        case "NormalNumber":
                            numberType = TextNumberType.NumDot;
                            break;
                        case "ChineseNumerals":
                            numberType = TextNumberType.ChineseNumerals;
                            break;
                        default:
                            //符号,目前WPS和PPT一致
                            numberType = TextNumberType.Symbol;
                            //取得字符
                            if (numberInfo.numberType != null && numberInfo.numberType.Length > 0)
                            {
                                // The bullet is the first character of the type string.
                                symbolChar = numberInfo.numberType[0];
                            }
                            break;
                    }

                    // A change of numbering type restarts all counters at 1 for the current level.
                    if (numberType != type)
                    {
                        // Every level is dropped here, not only the current one.
                        levelDic.Clear();
                        if (!levelDic.ContainsKey(numberInfo.listLevel))
                        {
                            levelDic.Add(numberInfo.listLevel, 1);
                        }
                    }
                    else
                    {
                        // Same type at the same or a shallower level continues that level's
                        // counter. Going deeper resets counters at that level and below to 0
                        // before incrementing.
                        if (lastLevel >= numberInfo.listLevel)
                        {
                            if (!levelDic.ContainsKey(numberInfo.listLevel))
                            {
                                levelDic.Add(numberInfo.listLevel, 1);
                            }
                            else
                            {
                                levelDic[numberInfo.listLevel]++;
                            }
                        }
                        else
                        {
                            // Keys are copied into a list so their values can be reset while
                            // stepping through them.
                            var numberLevels = new List<int>(levelDic.Keys);
                            for (int j = 0; j < levelDic.Count; j++)
                            {
                                if (numberLevels[j] >= numberInfo.listLevel)
                                {
                                    levelDic[numberLevels[j]] = 0;
                                }
                            }

                            if (!levelDic.ContainsKey(numberInfo.listLevel))
                            {
                                levelDic.Add(numberInfo.listLevel, 1);
                            }
                            else
                            {
                                levelDic[numberInfo.listLevel]++;
                            }
                        }
                    }


                    var textNumber = new TextNumber();
                    textNumber.NumberType = numberType;
                    textNumber.SymbolChar = symbolChar;
                    textNumber.FontName = numberInfo.fontFamily;



                    // Every path above leaves an entry for this level, so this lookup always finds
                    // one.
                    textNumber.Number = levelDic[numberInfo.listLevel];

                    textNumber.ListLevel = numberInfo.listLevel;

                    textNumber.MinLabelWidth = numberInfo.minLabelWidth;

                    // A null colour gives black, and a null size gives a height factor of 1.
                    if (numberInfo.color != null)
                    {
                        textNumber.Color = (Color32)ColorTool.HexToColor(numberInfo.color);
                    }
                    else
                    {
                        textNumber.Color = (Color32)Color.black;
                    }

                    if (numberInfo.fontSize != null)
                    {
                        textNumber.NumberHeight = HexToFontSize(numberInfo.fontSize);
                    }
                    else
                    {
                        textNumber.NumberHeight = 1;
                    }

                    // A start value of 0 is treated as 1.
                    textNumber.StartValue = numberInfo.startValue == 0 ? 1 : numberInfo.startValue;

                    // Numbering is attached only to paragraphs that contain a non-space character.
                    // Empty or blank paragraphs still advance the counters above.
                    for (int j = 0; j < paragraphInfo[i].charCount; j++)
                    {
                        if (paragraphInfo[i].charInfos[j].charStr != ' ')
                        {
                            paragraphInfo[i].textNumberInfo = textNumber;
                            paragraphInfo[i].paragraphExtend.numberType = textNumber.NumberType;
                            break;
                        }
                    }

                    type = numberType;
                    lastLevel = numberInfo.listLevel;
                }

                // Runs once, after every paragraph has received its numbering.
                ParagraphHelper.UpdateTextNumber(paragraphInfo);
            }
        }

        /// <summary>
        /// index is the number of decimal places kept. A NaN or infinite input, or one beyond
        /// decimal range, throws OverflowException at the decimal cast.
        /// </summary>
        float Clamp(float num, int index)
        {
            // Rounds half away from zero, so 1.005 becomes 1.01. It does not clamp.
            return (float)System.Math.Round((decimal)num, index, System.MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 十六进制转字体大小百分比
        /// </summary>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        float HexToFontSize(string fontSize)
        {
            // fontSize is a percent string such as "80%", which gives 0.8. The last character is
            // dropped without being checked.
            return (float.Parse(fontSize.Substring(0, fontSize.Length - 1))) * 0.01f;
        }


        /// <summary>
        /// 有些类型需要构造假Svger再转换成图片 如ItemFormulaComp
        /// </summary>
        /// <param name="svger"></param>
        void GenerateRectangleSvger(ISvger svger)
        {
            // A null svger is ignored.
            if (svger != null)
            {
                var svgInfo = svger.SvgInfo;
                // Unit-square path with a 1x1 viewbox, so the drawer stretches it to the item's
                // rect.
                svgInfo.svgPath = "M 0 0 L 1 0 1 1 0 1 Z N";
                svgInfo.viewbox = MPointF.One;
                // Written back through the property so the change holds even if SvgInfo returns a
                // copy.
                svger.SvgInfo = svgInfo;
            }
        }

        /// <summary>
        /// 利用Svg库绘制图片
        /// </summary>
        /// <param name="slideItem"></param>
        /// <param name="itemImage"></param>
        /// <param name="callback"></param>
        void DrawSvgImage(LOSlideItemData slideItem, ItemImageComp itemImage, Action<BaseInstance> callback)
        {
            // Draws an ISvger item through SvgDrawer, saves the returned bytes as a PNG in the
            // temporary folder, and registers that file as the image.
            if(SvgDrawer != null)
            {
                SvgDrawer.BackgroundStyleImagePath = BackgroundStyleImagePath;
                // Nothing happens when no SvgDrawer is set or the buffer is null. In that case the
                // callback never fires, even though the item was counted.
                SvgDrawer.Draw(slideItem,itemImage,callback:(buffer)=>
                {
                    if (buffer != null)
                    {
                        var savePath = GetSavePath("ShapePic");
                        File.WriteAllBytes(savePath, buffer);
                        if (slideItem is LOSlideShapeData)
                        {
                            var graphicInfo = slideItem as IGraphicInfo;

                            // Shape images take their transparency from the fill colour.
                            itemImage.itemDataImage.ImageTransparency = graphicInfo.FillInfo.colorInfo.Transparency;

                            if (graphicInfo.ImageEffectInfo.hasImageEffect())
                            {
                                LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(slideItem, itemList: new List<BaseInstance>() { itemImage });
                            }
                        }
                        // The callback runs from inside the drawer's buffer callback, through
                        // GenerateItemPath.
                        GenerateItemPath(savePath, itemImage, callback);

                    }
                });
            }
            
        }

        /// <summary>
        /// 异步利用Svm的Dll来绘制图片
        /// </summary>
        /// <param name="slideItem"></param>
        /// <param name="itemImage"></param>
        /// <param name="objType"></param>
        void AsyncDrawSvmImage(LOSlideItemData slideItem, ItemImageComp itemImage,SvmRenderHelper.SvmRenderParamBase.SrcObjectType objType, Action<BaseInstance> callback)
        {
            try
            {
                // Only items that carry binary data can be sent. Others are logged and produce
                // nothing.
                if (slideItem is IBinaryInfo)
                {
                    var binaryInfo = slideItem as IBinaryInfo;
                    // The PNG path is reserved before the request, and the callback travels inside
                    // the request.
                    var savePath = GetSavePath("SvmPic");
                    SvmRenderHelper.AsyncRequest_PNG(new SvmRenderHelper.SvmRenderPngParam()
                    {
                        fileId = _fileId,
                        binaryData = binaryInfo.BinaryData,
                        savePath = savePath,
                        pageId = _pageId,
                        item = itemImage,
                        xmlId = slideItem.xmlId,
                        width = slideItem.rect.width,
                        height = slideItem.rect.height,
                        zoom_rate = 2f,
                        srcObjectType = objType,
                        slideitem = slideItem,
                        callback = callback,
                    });

                    // Marked unsupported as soon as the request is sent, whatever its outcome.
                    LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(slideItem, itemList: new List<BaseInstance>() { itemImage });
                }
                else
                {
                    Debug.LogErrorFormat("slideItem is not IBinaryInfo,ItemType:{0}", slideItem.GetType());
                }

            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("## Uni Error ## Cls:LOItemInstanceFactory Func:AsyncDrawSvmImage PageIndex:{0} Info:{1}", PageIndex, e);
            }
        }

        /// <summary>
        /// Builds an image instance for a slide item and picks a renderer: SvgDrawer for ISvger
        /// items, the SVM helper for tables, charts and formulas, and DrawOleObject for other
        /// binary items. An item that matches none is positioned but never reported.
        /// </summary>
        void RenderByImage(LOSlideItemData slideItem, Action<BaseInstance> callback)
        {
            if (slideItem != null)
            {
                ItemImageComp itemImage = new ItemImageComp(new ItemDataImage());

                ParseCommonInfo(itemImage, slideItem);
                ParseHyperlink(itemImage, slideItem);

                //由于形状包含了binaryData类型 所以采用is而非as 先后顺序不要搞错了
                if (slideItem is ISvger)
                {
                    DrawSvgImage(slideItem, itemImage, callback);
                }
                else
                {
                    if (slideItem is LOSlideTableData)
                    {
                        // Tables, charts and formulas are tested before the general binary case,
                        // so they go to the SVM helper with their own object type.
                        AsyncDrawSvmImage(slideItem, itemImage, SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Table, callback);
                    }
                    else if (slideItem is LOSlideChartData)
                    {
                        AsyncDrawSvmImage(slideItem, itemImage, SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Chart, callback);
                    }
                    else if (slideItem is LOSlideFormulaData)
                    {
                        AsyncDrawSvmImage(slideItem, itemImage, SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Formula, callback);
                    }
                    else if (slideItem is IBinaryInfo)
                    {
                        DrawOleObject(slideItem, itemImage, callback);
                    }
                     
                }
            }
        }

        /// <summary>
        /// Creates the editable placeholder item immediately. The SVG is rendered asynchronously,
        /// and the item is marked unsupported.
        /// </summary>
        void RenderBySVG<T>(T slideItem, Action<BaseInstance> callback) where T : LOSlideItemData, IBinaryInfo
        {
            // The placeholder type follows the item: a form for tables, a chart for charts, and a
            // math item for formulas.
            if (slideItem != null)
            {
                BaseInstance itemInstance = null;
                // Table is only a starting value. An item of any other type leaves itemInstance
                // null, and nothing happens.
                SvmRenderHelper.SvmRenderParamBase.SrcObjectType objType = SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Table;
                if (slideItem is LOSlideTableData)
                {
                    itemInstance = new ItemFormComp(new ItemDataForm());
                    objType = SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Table;
                }
                else if (slideItem is LOSlideChartData)
                {
                    itemInstance = new ItemChart(new ItemDataChart());
                    objType = SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Chart;
                }
                else if (slideItem is LOSlideFormulaData)
                {
                    itemInstance = new ItemMathComp(new ItemDataMath());
                    objType = SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Formula;
                }

                if (itemInstance != null)
                {
                    ParseCommonInfo(itemInstance, slideItem);
                    ParseHyperlink(itemInstance, slideItem);
                    
                    try
                    {
                        // The render output is an .svg file in the temporary folder.
                        string savePath = GetSavePath("SvgPic", "svg");
                        SvmRenderHelper.AsyncRequest_SVG(new SvmRenderHelper.SvmRenderSvgParam()
                        {
                            fileId = _fileId,
                            binaryData = slideItem.BinaryData,
                            savePath = savePath,
                            pageId = _pageId,
                            item = itemInstance,
                            xmlId = slideItem.xmlId,
                            width = slideItem.rect.width,
                            height = slideItem.rect.height,
                            srcObjectType = objType,
                            slideitem = slideItem,
                            callback = callback
                        });

                        // The placeholder is marked unsupported as soon as the request is sent.
                        LORenderProgressManager.GetInstance(_fileId).AddOtherUnsupportedElementDic(slideItem, itemList: new List<BaseInstance>() { itemInstance });
                    }
                    catch (Exception e)
                    {
                        Debug.LogErrorFormat("## Uni Error ## Cls:LOItemInstanceFactory Func:RenderBySVG PageIndex:{0} Info:{1}", PageIndex, e);
                    }
                }
            }
        }

        /// <summary>
        /// Registers a file as an instance's image. The callback receives the instance at once with
        /// the local path, and the cached name and path are filled in when caching answers. An
        /// empty or missing path leaves the instance untouched and skips the callback.
        /// </summary>
        void GenerateItemPath(string savePath, BaseInstance baseInstance, Action<BaseInstance> callback)
        {
            if (!string.IsNullOrEmpty(savePath) && File.Exists(savePath))
            {
                baseInstance.Data.AbsolutePath = savePath;

                // The callback fires with the local path before caching. The path is replaced
                // later when the cache responds.
                if (callback != null)
                {
                    callback(baseInstance);
                }

                ResFactory.Instance.SaveLocalResourceToCache(savePath, (resDic, errorMsg) =>
                {
                    if (resDic != null)
                    {
                        foreach (var res in resDic)
                        {
                            baseInstance.Data.ResFile = res.Key;
                            baseInstance.Data.AbsolutePath = res.Value;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Builds a unique output path of the form TempDirectory/&lt;opened file
        /// name&gt;/&lt;key&gt;_&lt;guid&gt;.&lt;extension&gt;.
        /// </summary>
        string GetSavePath(string key, string extension = "png")
        {
            // FilePath must be set. With a null FilePath the file name is null, and Trim throws.
            string fileName = Path.GetFileNameWithoutExtension(FilePath);
            // Every call returns a new GUID file under TempDirectory/<source file name>/, creating
            // the folder if needed.
            string savePath = string.Format("{0}/{1}/{2}_{3}.{4}", LOParseManager.Instance.TempDirectory, fileName.Trim(), key, Guid.NewGuid(), extension);
            string directory = Path.GetDirectoryName(savePath);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            return savePath;
        }

        /// <summary>
        /// Converts an import line description into SVG line data: outline type, width, colour, end
        /// arrows and dash pattern.
        /// </summary>
        SVGImporter.Data.LineData ParseLineData(LineInfo lineInfo)
        {
            var lineData = new SVGImporter.Data.LineData();

            PropertyLineType propertyLineType = PropertyLineType.NoOutline;
            switch (lineInfo.type)
            {
                case LineInfo.LineType.No:
                    propertyLineType = PropertyLineType.NoOutline;
                    break;
                case LineInfo.LineType.Single:
                    propertyLineType = PropertyLineType.Single;
                    break;
                case LineInfo.LineType.Gradient:
                    propertyLineType = PropertyLineType.Gradient;
                    break;
            }
            lineData.SetPropertyLineType(propertyLineType);

            lineData.Width = lineInfo.width;
            lineData.Color = new SVGColor(lineInfo.colorInfo.RealColor.ToUnityColor32());

            // Any non-empty start cap gets an arrow of some kind. An empty or null one gives none.
            if (!string.IsNullOrEmpty(lineInfo.startCap.type))
            {
                lineData._arrowTypeOfFront = ShapeArrowType.Arrow;
                switch (lineInfo.startCap.type)
                {
                    case "Arrow":
                        lineData._arrowTypeOfFront = ShapeArrowType.Arrow;
                        break;
                    case "Square":
                        lineData._arrowTypeOfFront = ShapeArrowType.Ellipse;
                        break;
                }
                // This overwrites the switch result above. For example, "ArrowDiamondEnd" gives
                // Diamond, and anything unrecognized gives Arrow.
                lineData._arrowTypeOfFront = lineInfo.startCap.type.Contains("ArrowEnd") ? ShapeArrowType.Arrow :
                    (lineInfo.startCap.type.Contains("ArrowDiamondEnd") ? ShapeArrowType.Diamond :
                        lineInfo.startCap.type.Contains("ArrowOvalEnd") ? ShapeArrowType.Ellipse :
                        ShapeArrowType.Arrow);
            }
            else
            {
                lineData._arrowTypeOfFront = ShapeArrowType.None;
            }
            if (!string.IsNullOrEmpty(lineInfo.endCap.type))
            {
                lineData._arrowTypeOfBack = ShapeArrowType.Arrow;
                switch (lineInfo.endCap.type)
                {
                    case "Arrow":
                        lineData._arrowTypeOfBack = ShapeArrowType.Arrow;
                        break;
                    case "Square":
                        lineData._arrowTypeOfBack = ShapeArrowType.Ellipse;
                        break;
                }
                // This overwrites the switch result above, in the same way as for the start cap.
                lineData._arrowTypeOfBack = lineInfo.endCap.type.Contains("ArrowEnd") ? ShapeArrowType.Arrow :
                    (lineInfo.endCap.type.Contains("ArrowDiamondEnd") ? ShapeArrowType.Diamond :
                        lineInfo.endCap.type.Contains("ArrowOvalEnd") ? ShapeArrowType.Ellipse :
                        ShapeArrowType.Arrow);
            }
            else
            {
                lineData._arrowTypeOfBack = ShapeArrowType.None;
            }

            // An unlisted dash type stays Solid with a null dash array.
            var dash = DashedLineType.Solid;
            float[] dashedArray = null;
            switch (lineInfo.dash)
            {
                case LineInfo.DashType.Solid:
                    dash = DashedLineType.Solid;
                    break;
                case LineInfo.DashType.ShortLineTwo:
                    dash = DashedLineType.ShortDash;
                    dashedArray = new float[] { 5, 5 };
                    break;
                case LineInfo.DashType.TwoWideTwoFlat:
                    dash = DashedLineType.Dash;
                    dashedArray = new float[] { 5, 5 };
                    break;
                case LineInfo.DashType.TwoWideOneFlat:
                    dash = DashedLineType.WideDash;
                    dashedArray = new float[] { 10, 10 };
                    break;
                case LineInfo.DashType.TwoWideOneFlatTwoFlat:
                    dash = DashedLineType.WideDashSquare;
                    dashedArray = new float[] { 10, 10, 5, 10 };
                    break;
                case LineInfo.DashType.LongShort:
                    dash = DashedLineType.LongDash;
                    dashedArray = new float[] { 20, 10 };
                    break;
                case LineInfo.DashType.LongFlatShortFlat:
                    dash = DashedLineType.LongDashSquare;
                    dashedArray = new float[] { 20, 10, 5, 10 };
                    break;
                case LineInfo.DashType.LongFlatShortFlatTwoFlat:
                    dash = DashedLineType.LongDashDot;
                    dashedArray = new float[] { 20, 10, 5, 5, 5, 10 };
                    break;
            }

            lineData.SetDashedType(dash);
            lineData.SetDashedArray(dashedArray);

            return lineData;
        }

        /// <summary>
        /// Converts an import fill into SVG fill data. Only colour fills get a colour, and only
        /// texture fills get an image path.
        /// </summary>
        FillData ParseFillData(FillInfo fillInfo)
        {
            var fill = new FillData();

            fill.SetFillType(fillInfo.type);
            switch (fill.FillType)
            {
                case NSVGImporter.Data.FillType.Color:
                    fill.SvgColor = new SVGColor(fillInfo.colorInfo.RealColor.ToUnityColor32());
                    break;
                case NSVGImporter.Data.FillType.Texture:
                    // An empty image path leaves the texture unset.
                    if (!string.IsNullOrEmpty(fillInfo.imagePath))
                    {
                        fill.SetTexturePath(fillInfo.imagePath);
                    }
                    break;
            }

            // Opacity comes from the colour transparency whatever the fill type. A transparency of
            // 0.25 gives an opacity of 0.75.
            fill.Opacity = 1 - fillInfo.colorInfo.Transparency;

            return fill;
        }

        /// <summary>
        /// 来自PPT的Tool类
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="shapeType"></param>
        /// <param name="shapeGroup"></param>
        void ParseGraphicType(string shape, out ShapeBasicType shapeType, out ShapeTypeGroup shapeGroup)
        {
            // Both outputs start at None, so an unlisted shape name gives None for both.
            shapeType = ShapeBasicType.None;
            shapeGroup = ShapeTypeGroup.None;
            switch (shape)
            {
                // Each case lists the spellings that map to one shape type and group.
                case "mso-spt32":
                case "line":
                case "ooxml-bentConnector3":
                case "ooxml-curvedConnector3":
                    shapeType = ShapeBasicType.Line;
                    shapeGroup = ShapeTypeGroup.Line;
                    break;
                case "ooxml-rect":
                case "rectangle":
                case "rect":
                    shapeType = ShapeBasicType.Rectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-roundRect":
                case "round-rectangle":
                case "roundRect":
                    shapeType = ShapeBasicType.RoundCornerRectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-snip1Rect":
                case "snip1Rect":
                    shapeType = ShapeBasicType.SingleCornerNonCircularRectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-snip2SameRect":
                case "snip2SameRect":
                    shapeType = ShapeBasicType.OneSideRoundRectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-snip2DiagRect":
                case "snip2DiagRect":
                    shapeType = ShapeBasicType.OppositeCornerNonCircularRectangle_1;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-snipRoundRect":
                case "snipRoundRect":
                    shapeType = ShapeBasicType.SnipAndRoundRectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-round1Rect":
                case "round1Rect":
                    shapeType = ShapeBasicType.OneSideCutRectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-round2SameRect":
                case "round2SameRect":
                    shapeType = ShapeBasicType.SymmetricalCutRectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-round2DiagRect":
                case "round2DiagRect":
                    shapeType = ShapeBasicType.OppositeCornerNonCircularRectangle_2;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
                case "ooxml-ellipse":
                case "ellipse":
                    shapeType = ShapeBasicType.Oval;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-triangle":
                case "isosceles-triangle":
                case "triangle":
                    shapeType = ShapeBasicType.Triangle;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-rtTriangle":
                case "right-triangle":
                case "rtTriangle":
                    shapeType = ShapeBasicType.RightTriangle;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-parallelogram":
                case "parallelogram":
                    shapeType = ShapeBasicType.ParallelogramComp;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-trapezoid":
                case "trapezoid":
                    shapeType = ShapeBasicType.Trapezoid;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-diamond":
                case "diamond":
                    shapeType = ShapeBasicType.Diamond;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-pentagon":
                case "pentagon":
                    shapeType = ShapeBasicType.Pentagon;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-hexagon":
                case "hexagon":
                    shapeType = ShapeBasicType.Hexagon;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-heptagon":
                case "heptagon":
                    shapeType = ShapeBasicType.HeptagonComp;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-octagon":
                case "octagon":
                    shapeType = ShapeBasicType.Octagon;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-decagon":
                case "decagon":
                    shapeType = ShapeBasicType.DecagonComp;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-dodecagon":
                case "dodecagon":
                    shapeType = ShapeBasicType.DodecagonComp;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-bracePair":
                case "brace-pair":
                case "bracePair":
                    shapeType = ShapeBasicType.DoubleCurlyBracket;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-bracketPair":
                case "bracket-pair":
                case "bracketPair":
                    shapeType = ShapeBasicType.DoubleSquareBracket;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-leftBracket":
                case "left-bracket":
                case "leftBracket":
                    shapeType = ShapeBasicType.LeftSquareBracket;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-rightBracket":
                case "right-bracket":
                case "rightBracket":
                    shapeType = ShapeBasicType.RightSquareBracket;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-leftBrace":
                case "left-brace":
                case "leftBrace":
                    shapeType = ShapeBasicType.LeftBrace;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-rightBrace":
                case "right-brace":
                case "rightBrace":
                    shapeType = ShapeBasicType.RightCurveNumberSign;
                    shapeGroup = ShapeTypeGroup.Ellipse;
                    break;
                case "ooxml-mathPlus":
                case "mathPlus":
                    shapeType = ShapeBasicType.MathPlus;
                    shapeGroup = ShapeTypeGroup.DecoratedImmobilizer;
                    break;
                case "ooxml-mathMinus":
                case "mathMinus":
                    shapeType = ShapeBasicType.MathMinus;
                    shapeGroup = ShapeTypeGroup.DecoratedImmobilizer;
                    break;
                case "ooxml-mathMultiply":
                case "mathMultiply":
                    shapeType = ShapeBasicType.MathMultiply;
                    shapeGroup = ShapeTypeGroup.DecoratedImmobilizer;
                    break;
                case "ooxml-mathDivide":
                case "mathDivide":
                    shapeType = ShapeBasicType.MathDivide;
                    shapeGroup = ShapeTypeGroup.DecoratedImmobilizer;
                    break;
                case "ooxml-mathEqual":
                case "mathEqual":
                    shapeType = ShapeBasicType.MathEqual;
                    shapeGroup = ShapeTypeGroup.DecoratedImmobilizer;
                    break;
                case "ooxml-mathNotEqual":
                case "mathNotEqual":
                    shapeType = ShapeBasicType.MathNotEqual;
                    shapeGroup = ShapeTypeGroup.DecoratedImmobilizer;
                    break;
                case "ooxml-rightArrow":
                case "right-arrow":
                case "rightArrow":
                    shapeType = ShapeBasicType.RightArrow;
                    shapeGroup = ShapeTypeGroup.DirectionIcon;
                    break;
                case "ooxml-leftArrow":
                case "left-arrow":
                case "leftArrow":
                    shapeType = ShapeBasicType.LeftArrow;
                    shapeGroup = ShapeTypeGroup.DirectionIcon;
                    break;
                case "ooxml-upArrow":
                case "up-arrow":
                case "upArrow":
                    shapeType = ShapeBasicType.UpArrow;
                    shapeGroup = ShapeTypeGroup.DirectionIcon;
                    break;
                case "ooxml-downArrow":
                case "down-arrow":
                case "downArrow":
                    shapeType = ShapeBasicType.DownArrow;
                    shapeGroup = ShapeTypeGroup.DirectionIcon;
                    break;
                case "ooxml-flowChartAlternateProcess":
                case "flowchart-alternate-process":
                case "flowChartAlternateProcess":
                    shapeType = ShapeBasicType.AlternateProcess;
                    shapeGroup = ShapeTypeGroup.FlowChart;
                    break;
                case "ooxml-flowChartDecision":
                case "flowchart-decision":
                case "flowChartDecision":
                    shapeType = ShapeBasicType.LogicProcess;
                    shapeGroup = ShapeTypeGroup.FlowChart;
                    break;
                case "ooxml-flowChartProcess":
                case "flowchart-process":
                case "flowChartProcess":
                    shapeType = ShapeBasicType.DataProcess;
                    shapeGroup = ShapeTypeGroup.FlowChart;
                    break;
                case "ooxml-irregularSeal1":
                case "mso-spt71":
                case "irregularSeal1":
                    shapeType = ShapeBasicType.TenStarShape;
                    shapeGroup = ShapeTypeGroup.Explosion;
                    break;
                case "ooxml-irregularSeal2":
                case "bang":
                case "irregularSeal2":
                    shapeType = ShapeBasicType.SixteenStarShape;
                    shapeGroup = ShapeTypeGroup.Explosion;
                    break;
                case "ooxml-star4":
                case "star4":
                    shapeType = ShapeBasicType.FourPointStar;
                    shapeGroup = ShapeTypeGroup.Explosion;
                    break;
                case "ooxml-star5":
                case "star5":
                    shapeType = ShapeBasicType.FivePointStar;
                    shapeGroup = ShapeTypeGroup.Explosion;
                    break;
                case "ooxml-star6":
                case "star6":
                    shapeType = ShapeBasicType.SixPointStar;
                    shapeGroup = ShapeTypeGroup.Explosion;
                    break;
                case "ooxml-star7":
                case "star7":
                    shapeType = ShapeBasicType.SevenPointStar;
                    shapeGroup = ShapeTypeGroup.Explosion;
                    break;
                case "ooxml-wedgeRectCallout":
                case "rectangular-callout":
                case "wedgeRectCallout":
                    shapeType = ShapeBasicType.RectangularCallout;
                    shapeGroup = ShapeTypeGroup.Callout;
                    break;
                case "ooxml-wedgeRoundRectCallout":
                case "round-rectangular-callout":
                case "wedgeRoundRectCallout":
                    shapeType = ShapeBasicType.RoundRectangularCallout;
                    shapeGroup = ShapeTypeGroup.Callout;
                    break;
                case "ooxml-wedgeEllipseCallout":
                case "round-callout":
                case "wedgeEllipseCallout":
                    shapeType = ShapeBasicType.RoundCallout;
                    shapeGroup = ShapeTypeGroup.Callout;
                    break;
                case "ooxml-cloudCallout":
                case "cloud-callout":
                case "cloudCallout":
                    shapeType = ShapeBasicType.CloudCallout;
                    shapeGroup = ShapeTypeGroup.Callout;
                    break;
                case "mso-spt100":
                    shapeType = ShapeBasicType.Rectangle;
                    shapeGroup = ShapeTypeGroup.Rectangle;
                    break;
            }
        }

        /// <summary>
        /// 改变文本框大小
        /// </summary>
        /// <param name="textArea"></param>
        /// <param name="rotation"></param>
        /// <param name="rect"></param>
        void ApplyTextArea(MRectF textArea, float rotation, ref SlideRect rect)
        {
            //这是一个百分比
            var x = textArea.x * rect.width; 
            // Example: a textArea of (0.1, 0.2, 0.8, 0.6) on a 200 x 100 rect gives an offset of
            // (20, 20) and a size of 160 x 60.
            var y = textArea.y * rect.height;
            var width = textArea.width * rect.width;
            var height = textArea.height * rect.height;
            rotation = -rotation;
            // Normalizes the negated rotation to [0, 360) before taking the cosine and sine.
            rotation = CorrectRot(rotation);
            rotation *= Mathf.Deg2Rad;
            // Rotates the text area's offset by the shape rotation. For example, offset (10, 0) at
            // rotation 90 gives rotation 270 and moves rect by (0, -10).
            rect.x += x * Mathf.Cos(rotation) - y * Mathf.Sin(rotation);
            rect.y += x * Mathf.Sin(rotation) + y * Mathf.Cos(rotation);
            // Only x and y move, by the rotated offset. Width and height become the text area
            // size.
            rect.width = width;
            rect.height = height;
        }

        /// <summary>
        /// Wraps any angle into [0, 360). For example, 725 becomes 5 and -400 becomes 320.
        /// </summary>
        float CorrectRot(float rot)
        {
            // C# % keeps the sign, so -30 stays -30 and then becomes 330.
            rot %= 360;
            rot = rot >= 0 ? rot : rot + 360;
            return rot;
        }

        /// <summary>
        /// 判断图表类型是不是可以生成3DChart
        /// </summary>
        /// <param name="chartProperties"></param>
        /// <returns></returns>
        bool CheckIsNormal3DChart(StyleChartProperties chartProperties)
        {
            // True only when every listed chart property is null or empty.
            var result = true;

            if (!string.IsNullOrEmpty(chartProperties.ChartStacked)
                || !string.IsNullOrEmpty(chartProperties.ChartVertical)
                || !string.IsNullOrEmpty(chartProperties.ChartPercentage)
                || !string.IsNullOrEmpty(chartProperties.ChartSymbolType)
                || !string.IsNullOrEmpty(chartProperties.ChartThreeDimensional)
                || !string.IsNullOrEmpty(chartProperties.ChartDeep))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 适配代码里超链接类型
        /// </summary>
        /// <param name="hyperlinkInfo"></param>
        /// <returns></returns>
        IHyperlinkData AdapterHyperlinkData(HyperlinkInfo hyperlinkInfo)
        {
            // Turns import link info into one of three link kinds: open file, open URL or switch
            // page. The branches are tried in order, and null is returned when none matches.
            IHyperlinkData hyperlinkData = null;
            // File links and presentation links both need a target. An hlinkfile with an empty
            // target falls through to the later tests and ends as null.
            if ((hyperlinkInfo.action == "ppaction://hlinkfile" && !string.IsNullOrEmpty(hyperlinkInfo.target)) ||
                (!string.IsNullOrEmpty(hyperlinkInfo.action) && hyperlinkInfo.action.StartsWith("ppaction://hlinkpres") && !string.IsNullOrEmpty(hyperlinkInfo.target)))
            {
                if (hyperlinkInfo.target.StartsWith("file:///"))
                {
                    hyperlinkData = new HyperlinkOpenFileData()
                    {
                        HyperlinkTipText = hyperlinkInfo.tooltip,
                        FilePath = hyperlinkInfo.target.Replace("file:///", null)
                    };
                }
                else
                {
                    // Example: with the opened file in /docs and a target of "a/b.txt", the path
                    // becomes /docs/a/b.txt.
                    var directory = Path.GetDirectoryName(FilePath);
                    hyperlinkData = new HyperlinkOpenFileData()
                    {
                        HyperlinkTipText = hyperlinkInfo.tooltip,
                        FilePath = Path.GetFullPath(Path.Combine(directory, hyperlinkInfo.target))
                    };
                }
            }
            else if (string.IsNullOrEmpty(hyperlinkInfo.action) && !string.IsNullOrEmpty(hyperlinkInfo.target))
            {
                // No action but a target means a plain URL.
                hyperlinkData = new HyperlinkOpenURLData()
                {
                    HyperlinkTipText = hyperlinkInfo.tooltip,
                    Url = hyperlinkInfo.target,
                };

            }
            else if (!string.IsNullOrEmpty(hyperlinkInfo.action) && hyperlinkInfo.action.StartsWith("ppaction://hlinkshowjump?jump="))
            {
                var str = hyperlinkInfo.action.Replace("ppaction://hlinkshowjump?jump=", string.Empty);
                var pageSwitchType = HyperlinkSwitchPageType.None;
                // An unknown jump keeps SwitchPageType at None.
                switch (str)
                {
                    case "firstslide":
                        pageSwitchType = HyperlinkSwitchPageType.FirstPage;
                        break;
                    case "lastslide":
                        pageSwitchType = HyperlinkSwitchPageType.LastPage;
                        break;
                    case "nextslide":
                        pageSwitchType = HyperlinkSwitchPageType.NextPage;
                        break;
                    case "previousslide":
                        pageSwitchType = HyperlinkSwitchPageType.PrevPage;
                        break;
                }

                hyperlinkData = new HyperlinkSwitchPageData()
                {
                    HyperlinkTipText = hyperlinkInfo.tooltip,
                    SwitchPageType = pageSwitchType,
                };
            }
            else if (hyperlinkInfo.action == "ppaction://hlinksldjump" && !string.IsNullOrEmpty(hyperlinkInfo.target))
            {
                // Slide targets such as "slide3.xml" become 3 + PrevPageIndex. Any other form
                // makes int.Parse throw.
                var pageIndex = int.Parse(hyperlinkInfo.target.Replace("slide", string.Empty).Replace(".xml", string.Empty).Trim()) + PrevPageIndex;
                hyperlinkData = new HyperlinkSwitchPageData()
                {
                    HyperlinkTipText = hyperlinkInfo.tooltip,
                    SwitchPageType = HyperlinkSwitchPageType.CustomPage,
                    PageIndex = pageIndex,
                };
            }
            return hyperlinkData;
        }

        void ParseVideoSetting(ItemDataVideo itemDataVideo, LOSlideVideoData videoData)
        {
            // Copies playback, clipping and cover settings. A null argument leaves the data
            // untouched.
            if (itemDataVideo != null && videoData != null)
            {
                itemDataVideo.StartSetting = videoData.setting.isAutoPlay ? PLAYING_SETTING.AUTO : PLAYING_SETTING.CLICK;
                // Full screen maps to 0 and windowed to 1.
                itemDataVideo.FullScreenMode = videoData.setting.isFullScreen ? 0 : 1;
                itemDataVideo.bLoop = videoData.setting.isLoopPlay;
                itemDataVideo.bRewindAfterEnding = videoData.setting.isPlayedReturn;
                itemDataVideo.volumn = videoData.setting.volume;
                itemDataVideo.bHideWithoutPlaying = videoData.setting.isHideWithoutPlaying;
                //裁剪
                itemDataVideo.bCutMedia = videoData.ClipInfo.clipContent.is_cut;
                itemDataVideo.startLocation = videoData.ClipInfo.clipContent.cut_st;
                itemDataVideo.endLocation = videoData.ClipInfo.clipContent.cut_end;
                // The cover image path is copied as given, without checking that the file exists.
                itemDataVideo.coverImagePath = videoData.setting.imagePath;
            }
        }

        void ParseAudioSetting(ItemDataAudio itemDataAudio, LOSlideAudioData audioData)
        {
            if (itemDataAudio != null && audioData != null)
            {
                // Title, cross-page play, start type, loop, hide, clipping and volume are copied
                // first, so the background-play block below can override some of them.
                itemDataAudio.fileTitle = audioData.title;
                itemDataAudio.isCrossPPTPlay = audioData.setting.isOverPage;
                itemDataAudio.startType = audioData.setting.isAutoPlay ? AudioStartType.AUTO : AudioStartType.CLICK;
                itemDataAudio.isLoop = audioData.setting.isLoop;
                itemDataAudio.isHideWhenPlay = audioData.setting.isHideWhilePlay;
                //音频裁剪
                itemDataAudio.bCutAudio = audioData.ClipInfo.clipContent.is_cut;
                itemDataAudio.startLocation = audioData.ClipInfo.clipContent.cut_st;
                itemDataAudio.endLocation = audioData.ClipInfo.clipContent.cut_end;
                itemDataAudio.volume = audioData.setting.volume;


                // Background playback forces auto start, looping, hiding and cross-page play,
                // overriding the individual settings above.
                if (audioData.setting.isBackgroundPlay)
                {
                    itemDataAudio.isCrossPPTPlay = true;
                    itemDataAudio.isHideWhenPlay = true;
                    itemDataAudio.isLoop = true;
                    itemDataAudio.startType = AudioStartType.AUTO;
                }
            }
        }

        /// <summary>
        /// Sets the audio item's icon path. The source icon is used as it is, or, when the item has
        /// a fill, a new PNG is made with the fill drawn under the stretched icon. Any failure is
        /// logged, and the earlier path is kept.
        /// </summary>
        void GenerateAudioIcon(ItemDataAudio itemDataAudio, LOSlideAudioData audioData)
        {
            try
            {
                var originIconPath = audioData.iconImagePath;
                if (!string.IsNullOrEmpty(originIconPath) && File.Exists(originIconPath))
                {
                    // Set before drawing, so the plain icon remains if drawing fails or returns no
                    // buffer.
                    itemDataAudio.iconPath = originIconPath;
                    if (audioData.FillInfo.type != FillType.No)
                    {
                        var imageInfo = ImageDrawerUtility.ConvertFillInfo(audioData.FillInfo, audioData.rect, null);
                        new ImageDrawer()
                        {
                            BrushFactory = new BrushFactory(),
                            ImageData = imageInfo
                        }.Draw((buffer) =>
                        {
                            if (buffer != null)
                            {
                                // The output size is the rect scaled by ImageDpiRatio and rounded
                                // up.
                                float width = audioData.rect.width * UnitConverter.ImageDpiRatio;
                                float height = audioData.rect.height * UnitConverter.ImageDpiRatio;
                                int widthValue = (int)Math.Ceiling(width);
                                int heightValue = (int)Math.Ceiling(height);

                                // The fill image is drawn at its own size, and then the original
                                // icon is stretched over the whole rect scaled by ImageDpiRatio.
                                // The result replaces iconPath.
                                using (Bitmap bitmap = new Bitmap(widthValue, heightValue))
                                {
                                    using (Graphics graphics = Graphics.FromImage(bitmap))
                                    {
                                        using (Image originIcon = Image.FromFile(originIconPath))
                                        {
                                            using (MemoryStream ms = new MemoryStream(buffer))
                                            {
                                                using (Image image = Image.FromStream(ms))
                                                {
                                                    // The fill image is drawn first, at its native size
                                                    // from the top-left corner, and the icon is drawn
                                                    // over it.
                                                    graphics.DrawImage(image, 0, 0);
                                                    graphics.DrawImage(originIcon, new RectangleF(0, 0, widthValue, heightValue), new RectangleF(0, 0, originIcon.Width, originIcon.Height), GraphicsUnit.Pixel);
                                                    var savePath = GetSavePath("audioPic");
                                                    bitmap.Save(savePath, ImageFormat.Png);
                                                    itemDataAudio.iconPath = savePath;
                                                }
                                            }
                                        }
                                    }

                                }
                            }


                        });
                    }
                }
            }
            catch (Exception e)
            {

                // On any failure the icon keeps whatever path was set before the exception.
                Debug.LogErrorFormat("## Uni Error ## Cls:LOItemInstanceFactory Func:GenerateAudioIcon Info:{0}", e);
            }
        }
    }
}
