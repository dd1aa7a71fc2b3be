/*
 * Collects report rows for text styles and slide elements that are shown differently from the
 * source file, for the file named by FileId. SetData receives the render's list of other
 * unsupported elements. GetUnsupportedScrollItem then scans each text item's characters for
 * underline and strike styles, adds a row per listed element instance found on the file's pages,
 * and sorts the result. HasUnsupportedItem answers whether any such row would exist without
 * building rows and stops at the first hit. Both paths treat no underline, a thin single
 * underline, no strike and a single strike as supported.
 */
using System.Collections.Generic;
using System.Linq;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTParse;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using SylaTec.LO;
using EltaTix;

namespace EltaTix
{
    internal class ParseReportOtherItemMgr : ParseReportItemMgrBase<ParseReportOtherItemMgr>
    {
        /// <summary>
        /// Set by SetData and may stay null; both the row builder and HasUnsupportedItem treat null
        /// as having no other elements.
        /// </summary>
        private List<OtherUnsupportedElement> _otherDataList;
        /// <summary>
        /// Placeholder property text for rows with no specific property to name.
        /// </summary>
        private readonly string emptySign = "————";
        /// <summary>
        /// Alternative text shared by rows whose effect is not shown at all.
        /// </summary>
        private readonly string noAlterNative = "暂不呈现该效果";

        public void SetData(List<OtherUnsupportedElement> data)
        {
            // Only the reference is kept, so later changes to the caller's list are seen by the
            // next query.
            _otherDataList = data;
        }

        /// <summary>
        /// Builds the full row list in two phases, text styles first and listed elements second,
        /// then sorts it. Returns null, not an empty list, when FileId matches no open file.
        /// </summary>
        public List<ParseResultOtherItemData> GetUnsupportedScrollItem()
        {
            FileInstance fileInstance = FileManager.Instance.GetFileById(FileId);
            if (fileInstance == null)
            {
                return null;
            }
            List<ParseResultOtherItemData> dataSource = new List<ParseResultOtherItemData>();
            for (int i = 0; i < fileInstance.PageCount; ++i)
            {
                PageInstance pi = fileInstance.GetPage(i);
                if (pi == null)
                {
                    continue;
                }
                var items = (pi).ListItems;
                if (items == null)
                {
                    continue;
                }
                for (int j = 0; j < items.Count; ++j)
                {
                    BaseInstance b = items[j];
                    if (b == null)
                    {
                        continue;
                    }
                    if (!(b is ItemText))
                    {
                        continue;
                    }
                    ItemText item = (b as ItemText);
                    // A negative index means the item's page is not part of this file, so the item
                    // adds no rows.
                    int pageIndex = FileManager.Instance.GetPageIndex(fileInstance, FileManager.Instance.GetPage(item));
                    if (pageIndex < 0)
                    {
                        continue;
                    }
                    List<CharInfo> charList = ParseReportExtension.GetAllCharInfo(item);
                    if (charList == null)
                    {
                        continue;
                    }
                    // These lists are created per text item, so each distinct style adds at most
                    // one row per item: a box with 20 wavy-underlined characters yields one row.
                    // Bold and thin underlines are tracked apart, so a bold wave and a thin wave
                    // in one box give two rows.
                    List<UnderLineType> underLeftTypeList = new List<UnderLineType>();
                    List<UnderLineType> underLeftTypeBoldList = new List<UnderLineType>();
                    List<StrikeLineType> strikeTypeList = new List<StrikeLineType>();

                    for (int k = 0; k < charList.Count; ++k)
                    {
                        CharInfo charInfo = charList[k];
                        if (charInfo == null)
                        {
                            continue;
                        }
                        // A character can add both an underline row and a strike row. A continue
                        // in the underline part only leaves the underline part, so the strike check still runs.
                        if (charInfo.isUnderline)
                        {
                            do
                            {
                            // The type is recorded before the switch, so skipped types such as
                            // NONE are remembered too and later characters with them stop here.
                            if (charInfo.isUnderLineBold)
                            {
                                if (underLeftTypeBoldList.Contains(charInfo.underLineType))
                                {
                                    continue;
                                }
                                else
                                {
                                    underLeftTypeBoldList.Add(charInfo.underLineType);
                                }
                            }
                            else
                            {
                                if (underLeftTypeList.Contains(charInfo.underLineType))
                                {
                                    continue;
                                }
                                else
                                {
                                    underLeftTypeList.Add(charInfo.underLineType);
                                }
                            }

                            string underLineTypeString = null;
                            // NONE and a thin single LINE are supported and add no row, while a
                            // bold LINE is reported. Double line and double wave get one label
                            // whatever the weight. A type not listed leaves the property null but
                            // still adds a row.
                            switch (charInfo.underLineType)
                            {
                                case UnderLineType.UNDERLINE_TYPE_NONE:
                                    continue;
                                case UnderLineType.UNDERLINE_TYPE_LINE:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗线";
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_DOUBLE_LINE:
                                    underLineTypeString = "下划线-双线";
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_STROKE:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗划线";
                                    }
                                    else
                                    {
                                        underLineTypeString = "下划线-划线";
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_DOT_STROKE:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗点划线";
                                    }
                                    else
                                    {
                                        underLineTypeString = "下划线-点划线";
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_DOUBLE_DOT_STROKE:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗双点划线";
                                    }
                                    else
                                    {
                                        underLineTypeString = "下划线-双点划线";
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_DOT:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗点虚线";
                                    }
                                    else
                                    {
                                        underLineTypeString = "下划线-点虚线";
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_LANG_STROKE:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗长划线";
                                    }
                                    else
                                    {
                                        underLineTypeString = "下划线-长划线";
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_WAVE:
                                    if (charInfo.isUnderLineBold)
                                    {
                                        underLineTypeString = "下划线-粗波浪线";
                                    }
                                    else
                                    {
                                        underLineTypeString = "下划线-波浪线";
                                    }
                                    break;
                                case UnderLineType.UNDERLINE_TYPE_DOUBLE_WAVE:
                                    underLineTypeString = "下划线-双波浪线";
                                    break;
                            }
                            ParseResultOtherItemData data = new ParseResultOtherItemData();
                            dataSource.Add(data);
                            data.itemInstance = item;
                            // Rows hold 1-based page numbers: pageIndex 0 becomes page 1.
                            data.page = 1 + pageIndex;
                            data.property = underLineTypeString;
                            // Every underline row gets the same alternative text, whatever the
                            // style.
                            data.alternative = "呈现为单线";
                            data.itemType = UnsupportedItemType.Text;
                            } while (false);
                        }
                        if (charInfo.isStrike)
                        {
                            // Strike styles are deduped per text item with no bold split, and this
                            // continue moves to the next character because the strike check is the
                            // last step.
                            if (strikeTypeList.Contains(charInfo.strikeLineType))
                            {
                                continue;
                            }
                            else
                            {
                                strikeTypeList.Add(charInfo.strikeLineType);
                            }
                            
                            string strikeTypeString = null;
                            switch (charInfo.strikeLineType)
                            {
                                // None and single strike lines are supported, so the character
                                // adds no strike row.
                                case StrikeLineType.STRIKE_LINE_TYPE_NONE:
                                case StrikeLineType.STRIKE_LINE_TYPE_SINGLE_LINE:
                                    continue;
                                case StrikeLineType.STRIKE_LINE_TYPE_DOUBLE_LINE:
                                    strikeTypeString = "删除线-双删除线";
                                    break;
                            }
                            ParseResultOtherItemData data = new ParseResultOtherItemData();
                            dataSource.Add(data);
                            data.itemInstance = item;
                            data.page = 1 + pageIndex;
                            data.alternative = noAlterNative;
                            data.property = strikeTypeString;
                            data.itemType = UnsupportedItemType.Text;
                        }
                    }
                }
            }

            if (_otherDataList != null)
            {
                // These flags span the whole list, so across all elements only the first Head row
                // and the first Foot row are kept, while other types add one row per instance.
                bool headExist = false;
                bool footExist = false;
                for (int i = 0; i < _otherDataList.Count; ++i)
                {
                    OtherUnsupportedElement ouElement = _otherDataList[i];
                    if (ouElement == null || ouElement.instance == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < ouElement.instance.Count; ++j)
                    {
                        // Instances not on this file's pages are skipped by the try call.
                        if (TryGetParseResultData(ouElement.instance[j], ouElement.lOSlideItemData, out var outData))
                        {
                            if (outData.itemType == UnsupportedItemType.Head)
                            {
                                if (headExist)
                                {
                                    continue;
                                }
                                else
                                {
                                    headExist = true;
                                }
                            }
                            else if (outData.itemType == UnsupportedItemType.Foot)
                            {
                                if (footExist)
                                {
                                    continue;
                                }
                                else
                                {
                                    footExist = true;
                                }
                            }
                            dataSource.Add(outData);
                        }
                    }
                }
            }

            // Sorting runs after both phases, so text rows and element rows interleave by type
            // rank, page and property.
            dataSource = Resort(dataSource);
            // Filtering after the sort keeps the sorted order of the remaining rows.
            dataSource.RemoveAll(x => x.page < 1);
            return dataSource;
        }

        /// <summary>
        /// Cheaper check than GetUnsupportedScrollItem: it returns true on the first unsupported
        /// character style or the first listed instance on one of the file's pages, and builds no
        /// rows.
        /// </summary>
        public bool HasUnsupportedItem()
        {
            if (HasUnsupportedUnderLine())
            {
                return true;
            }
            if (_otherDataList != null)
            {
                for (int i = 0; i < _otherDataList.Count; ++i)
                {
                    if (_otherDataList[i] == null)
                    {
                        continue;
                    }
                    var itemList = _otherDataList[i].instance;
                    if (itemList == null)
                    {
                        continue;
                    }
                    for (int j = 0; j < itemList.Count; ++j)
                    {
                        BaseInstance item = itemList[j];
                        if (item == null)
                        {
                            continue;
                        }
                        // Any listed instance on one of the file's pages counts, whatever its
                        // slide item type.
                        int pageIndex = FileManager.Instance.GetPageIndex(FileManager.Instance.GetFileById(FileId), FileManager.Instance.GetPage(item));
                        if (pageIndex >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reads characters through each text item's ParagraphInfo and returns true on the first
        /// unsupported underline or strike. Returns false when FileId is empty or names no open
        /// file.
        /// </summary>
        private bool HasUnsupportedUnderLine()
        {
            if (string.IsNullOrEmpty(FileId))
            {
                return false;
            }
            FileInstance fileInstance = FileManager.Instance.GetFileById(FileId);
            if (fileInstance == null)
            {
                return false;
            }
            for (int i = 0; i < fileInstance.PageCount; ++i)
            {
                var items = (fileInstance.GetPage(i)).ListItems;
                if (items == null)
                {
                    continue;
                }
                for (int j = 0; j < items.Count; ++j)
                {
                    BaseInstance b = items[j];
                    if (b != null && b is ItemText)
                    {
                        ItemText item = (b as ItemText);
                        var paraInfos = item?.ParagraphInfo;
                        if (paraInfos != null)
                        {
                            for (int k = 0; k < paraInfos.Count; ++k)
                            {
                                if (HasUnsupportedFont(paraInfos[k].charInfos))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool HasUnsupportedFont(List<CharInfo> charList)
        {
            if (charList == null)
            {
                return false;
            }
            for (int i = 0; i < charList.Count; ++i)
            {
                if (HasUnsupportedUnderline(charList[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the style types from richInfo. An underline counts unless its type is NONE or a
        /// thin LINE. A strike is checked only when the underline did not already count, and it
        /// counts unless its type is NONE or SINGLE_LINE. Example: a bold LINE underline returns
        /// true at once; a thin LINE underline with a double strike is false after the underline
        /// switch and becomes true through the strike check.
        /// </summary>
        private bool HasUnsupportedUnderline(CharInfo charInfo)
        {
            bool result = false;
            if (charInfo.isUnderline)
            {
                switch (charInfo.richInfo.underLineType)
                {
                    case UnderLineType.UNDERLINE_TYPE_NONE:
                        result = false;
                        break;
                    case UnderLineType.UNDERLINE_TYPE_LINE:
                        if (charInfo.isUnderLineBold)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        break;
                    default:
                        result = true;
                        break;
                }
            }
            if (!result)
            {
                if (charInfo.isStrike)
                {
                    switch (charInfo.richInfo.strikeLineType)
                    {
                        case StrikeLineType.STRIKE_LINE_TYPE_NONE:
                        case StrikeLineType.STRIKE_LINE_TYPE_SINGLE_LINE:
                            result = false;
                            break;
                        default:
                            result = true;
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false with null data when the instance is not on one of this file's pages.
        /// Otherwise it returns true with a row whose page is 1-based and whose type, property and
        /// alternative follow the slide item's class. A slide item of none of the listed classes
        /// still yields a row, with itemType left at its default and property and alternative null.
        /// </summary>
        private bool TryGetParseResultData(BaseInstance instance, LOSlideItemData slideItem, out ParseResultOtherItemData data)
        {
            int pageIndex = FileManager.Instance.GetPageIndex(FileManager.Instance.GetFileById(FileId), FileManager.Instance.GetPage(instance));
            if (pageIndex < 0)
            {
                data = null;
                return false;
            }
            data = new ParseResultOtherItemData();
            data.itemInstance = instance;
            data.page = 1 + pageIndex;
            if (slideItem is LOSlideTextData)
            {
                // Header and footer text is typed Foot with the placeholder property, and its
                // effects are not listed.
                if (LOItemInstanceFactory.IsHeadFoot(slideItem))
                {
                    data.itemType = UnsupportedItemType.Foot;
                    data.property = emptySign;
                    data.alternative = "呈现为文字";
                }
                else
                {
                    data.itemType = UnsupportedItemType.Text;
                    LOSlideTextData textData = (slideItem as LOSlideTextData);
                    // With effects, the property is a prefix label followed by the names built by
                    // GetEffectProperty.
                    if (textData.ImageEffectInfo.hasImageEffect())
                    {
                        data.property = "形状效果-" + GetEffectProperty(textData.ImageEffectInfo);
                    }
                    else
                    {
                        data.property = emptySign;
                    }
                    data.alternative = noAlterNative;
                }
            }
            else if (slideItem is LOSlideImageData)
            {
                LOSlideImageData imageData = slideItem as LOSlideImageData;
                data.itemType = UnsupportedItemType.Image;
                if (imageData.ImageEffectInfo.hasImageEffect())
                {
                    data.property = "图片效果-" + GetEffectProperty(imageData.ImageEffectInfo);
                }
                else
                {
                    data.property = emptySign;
                }
                data.alternative = "呈现为原图";
            }
            else if (slideItem is LOSlideShapeData)
            {
                data.itemType = UnsupportedItemType.Shape;
                LOSlideShapeData shapeData = slideItem as LOSlideShapeData;
                if (shapeData.ImageEffectInfo.hasImageEffect())
                {
                    data.property = "形状效果-" + GetEffectProperty(shapeData.ImageEffectInfo);
                }
                else
                {
                    data.property = emptySign;
                }
                data.alternative = "呈现为图片";
            }
            else if (slideItem is LOSlideVideoData)
            {
                data.itemType = UnsupportedItemType.Video;
                LOSlideVideoData videoData = slideItem as LOSlideVideoData;
                if (videoData.ImageEffectInfo.hasImageEffect())
                {
                    data.property = "视频效果-" + GetEffectProperty(videoData.ImageEffectInfo);
                }
                else
                {
                    data.property = emptySign;
                }
                data.alternative = noAlterNative;
            }
            else if (slideItem is LOSlideAudioData)
            {
                data.itemType = UnsupportedItemType.Audio;
                LOSlideAudioData audioData = slideItem as LOSlideAudioData;
                if (audioData.ImageEffectInfo.hasImageEffect())
                {
                    data.property = "图片效果-" + GetEffectProperty(audioData.ImageEffectInfo);
                }
                else
                {
                    data.property = emptySign;
                }
                data.alternative = noAlterNative;
            }
            else if (slideItem is LOSlideOLEObjData)
            {
                data.itemType = UnsupportedItemType.OLE;
                data.property = emptySign;
                data.alternative = "呈现为图片";
                LOSlideOLEObjData oleData = slideItem as LOSlideOLEObjData;
                // OLE rows also carry whether the object is shown as an icon.
                data.oleShowIcon = oleData.ShowIcon;
            }
            else if (slideItem is LOSlideChartData)
            {
                data.itemType = UnsupportedItemType.Chart;
                data.property = emptySign;
                data.alternative = "呈现为图片";
            }
            else if (slideItem is LOSlideTableData)
            {
                data.itemType = UnsupportedItemType.Table;
                data.property = emptySign;
                data.alternative = "呈现为图片";
            }
            else if (slideItem is LOSlideFormulaData)
            {
                data.itemType = UnsupportedItemType.Formula;
                data.property = emptySign;
                data.alternative = "呈现为图片";
            }
            return true;
        }

        /// <summary>
        /// Joins labels for the set flags with commas in a fixed order: shadow, reflection, glow,
        /// soft edge, prism, 3D rotation. result starts null and C# concatenation treats null as
        /// empty, so the first label needs no separator: hasShadow plus hasGlow gives the shadow
        /// label, a comma, then the glow label. With no flag set it returns null, and the caller's
        /// prefix concatenation then yields the prefix alone.
        /// </summary>
        private string GetEffectProperty(ImageEffectInfo effectInfo)
        {
            string result = null;
            if (effectInfo.hasShadow)
            {
                result += "阴影";
            }
            if (effectInfo.hasReflectionSwitch)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ",";
                }
                result += "映像";
            }
            if (effectInfo.hasGlow)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ",";
                }
                result += "发光";
            }
            if (effectInfo.hasSoftedge)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ",";
                }
                result += "柔化边缘";
            }
            if (effectInfo.hasPrism)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ",";
                }
                result += "棱台";
            }
            if (effectInfo.hasShape3dRotation)
            {
                if (!string.IsNullOrEmpty(result))
                {
                    result += ",";
                }
                result += "三维旋转";
            }
            return result;
        }
        
        /// <summary>
        /// Returns a new sorted list, or null for null input. Rows rank by type, Image first at 1
        /// through Smartart at 12, with any other type last at 13, then by page, then by property.
        /// Example: a Text row on page 2 comes before a Shape row on page 1, since rank 2 sorts
        /// before rank 5. OrderBy is stable, so rows equal on all keys keep their insertion order.
        /// </summary>
        private List<ParseResultOtherItemData> Resort(List<ParseResultOtherItemData> sourceList)
        {
            if (sourceList == null) return null;
            return sourceList.OrderBy(x =>
            {
                switch (x.itemType)
                {
                    case UnsupportedItemType.Image:
                        return 1;
                    case UnsupportedItemType.Text:
                        return 2;
                    case UnsupportedItemType.Head:
                        return 3;
                    case UnsupportedItemType.Foot:
                        return 4;
                    case UnsupportedItemType.Shape:
                        return 5;
                    case UnsupportedItemType.Video:
                        return 6;
                    case UnsupportedItemType.Audio:
                        return 7;
                    case UnsupportedItemType.Chart:
                        return 8;
                    case UnsupportedItemType.Table:
                        return 9;
                    case UnsupportedItemType.Formula:
                        return 10;
                    case UnsupportedItemType.OLE:
                        return 11;
                    case UnsupportedItemType.Smartart:
                        return 12;
                    default:
                        return 13;
                }
            }).ThenBy(x => x.page).ThenBy(x => x.property).ToList();
        }
    }
}
