using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Newtonsoft.Json;
using NSVGImporter.Data;
using UnityEngine;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace PriviZo.PPTParse
{
    public partial class PPTParseModule
    {
        // What Save is handed (JSON, the elements with their types): the file's id, the path to
        // write and its slides.
        public class SaveData
        {
            public string fileId;
            public string savePath;
            public List<LOSlideData> slideList = new List<LOSlideData>();
        }

        public static readonly JsonSerializerSettings SaveDataSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        // fileId, the saved path, the error, the result
        public event Action<string, string, string, bool> OnSaveCompletedEvent;

        public void Save(string fileData)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                SaveData data = null;
                try
                {
                    data = JsonConvert.DeserializeObject<SaveData>(fileData, SaveDataSettings);
                    WriteFile(data);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("PPTParseModule: cannot save a PPTX file: {0}", e.Message);
                    OnSaveCompletedEvent?.Invoke(data?.fileId, data?.savePath, e.Message, false);
                    return;
                }
                OnSaveCompletedEvent?.Invoke(data.fileId, data.savePath, null, true);
            });
        }

        private static void WriteFile(SaveData data)
        {
            using (PresentationDocument document = PresentationDocument.Create(data.savePath, PresentationDocumentType.Presentation))
            {
                PresentationPart presentationPart = document.AddPresentationPart();
                SlideMasterPart masterPart = presentationPart.AddNewPart<SlideMasterPart>("rId1");
                SlideLayoutPart layoutPart = masterPart.AddNewPart<SlideLayoutPart>("rId1");
                layoutPart.AddPart(masterPart, "rId1");
                ThemePart themePart = masterPart.AddNewPart<ThemePart>("rId2");
                presentationPart.AddPart(themePart, "rId2");
                using (var writer = new StreamWriter(themePart.GetStream(FileMode.Create)))
                {
                    writer.Write(ThemeXml);
                }
                layoutPart.SlideLayout = new P.SlideLayout(new P.CommonSlideData(EmptyTree()));
                masterPart.SlideMaster = new P.SlideMaster(new P.CommonSlideData(EmptyTree()),
                    new P.ColorMap { Background1 = A.ColorSchemeIndexValues.Light1, Text1 = A.ColorSchemeIndexValues.Dark1, Background2 = A.ColorSchemeIndexValues.Light2, Text2 = A.ColorSchemeIndexValues.Dark2,
                        Accent1 = A.ColorSchemeIndexValues.Accent1, Accent2 = A.ColorSchemeIndexValues.Accent2, Accent3 = A.ColorSchemeIndexValues.Accent3, Accent4 = A.ColorSchemeIndexValues.Accent4,
                        Accent5 = A.ColorSchemeIndexValues.Accent5, Accent6 = A.ColorSchemeIndexValues.Accent6, Hyperlink = A.ColorSchemeIndexValues.Hyperlink, FollowedHyperlink = A.ColorSchemeIndexValues.FollowedHyperlink },
                    new P.SlideLayoutIdList(new P.SlideLayoutId { Id = 2147483649U, RelationshipId = "rId1" }));

                LOSlidePageData first = data.slideList.Count > 0 ? data.slideList[0].PageData : new LOSlidePageData { Width = 720f, Height = 540f };
                var slideIdList = new P.SlideIdList();
                presentationPart.Presentation = new P.Presentation(
                    new P.SlideMasterIdList(new P.SlideMasterId { Id = 2147483648U, RelationshipId = "rId1" }),
                    slideIdList,
                    new P.SlideSize { Cx = (int)Emu(first.Width), Cy = (int)Emu(first.Height) },
                    new P.NotesSize { Cx = 6858000, Cy = 9144000 });

                for (int i = 0; i < data.slideList.Count; i++)
                {
                    SlidePart slidePart = presentationPart.AddNewPart<SlidePart>("rId" + (i + 3));
                    slidePart.AddPart(layoutPart, "rId1");
                    P.ShapeTree tree = EmptyTree();
                    uint id = 2;
                    foreach (LOSlideItemData item in data.slideList[i].ItemList)
                    {
                        OpenXmlElement element = WriteItem(slidePart, item, ref id);
                        if (element != null)
                        {
                            tree.Append(element);
                        }
                    }
                    slidePart.Slide = new P.Slide(new P.CommonSlideData(tree));
                    slideIdList.Append(new P.SlideId { Id = (uint)(256 + i), RelationshipId = "rId" + (i + 3) });
                }
                presentationPart.Presentation.Save();
            }
        }

        private static P.ShapeTree EmptyTree()
        {
            return new P.ShapeTree(
                new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 1U, Name = "" }, new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                new P.GroupShapeProperties(new A.TransformGroup()));
        }

        private static long Emu(float points)
        {
            return (long)Math.Round(points * EmuPerPoint);
        }

        private static A.Transform2D Transform2D(LOSlideItemData item)
        {
            return new A.Transform2D(new A.Offset { X = Emu(item.rect.x), Y = Emu(item.rect.y) }, new A.Extents { Cx = Emu(item.rect.width), Cy = Emu(item.rect.height) })
            {
                Rotation = item.rotation == 0 ? null : new Int32Value((int)Math.Round(item.rotation * 60000))
            };
        }

        private static OpenXmlElement WriteItem(SlidePart slidePart, LOSlideItemData item, ref uint id)
        {
            uint itemId = id++;
            if (item is LOSlideImageData)
            {
                var image = (LOSlideImageData)item;
                if (!image.IsValid || string.IsNullOrEmpty(image.imagePath) || !File.Exists(image.imagePath))
                {
                    return null;
                }
                ImagePart imagePart = slidePart.AddImagePart(ImageType(image.imagePath));
                using (FileStream source = File.OpenRead(image.imagePath))
                {
                    imagePart.FeedData(source);
                }
                return new P.Picture(
                    new P.NonVisualPictureProperties(new P.NonVisualDrawingProperties { Id = itemId, Name = "Picture " + itemId }, new P.NonVisualPictureDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                    new P.BlipFill(new A.Blip { Embed = slidePart.GetIdOfPart(imagePart) }, new A.Stretch(new A.FillRectangle())),
                    new P.ShapeProperties(Transform2D(item), new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }));
            }
            if (item is LOSlideTableData)
            {
                var table = (LOSlideTableData)item;
                var grid = new A.TableGrid();
                for (int c = 0; c < table.columnCount; c++)
                {
                    TableCellData cell = table.tableCellList.FirstOrDefault(x => x.tableColumnIndex == c);
                    grid.Append(new A.GridColumn { Width = Emu(cell?.tableCellWidth ?? table.rect.width / table.columnCount) });
                }
                var tableElement = new A.Table(new A.TableProperties(), grid);
                for (int r = 0; r < table.rowCount; r++)
                {
                    List<TableCellData> cells = table.tableCellList.Where(x => x.tableRowIndex == r).OrderBy(x => x.tableColumnIndex).ToList();
                    var row = new A.TableRow { Height = Emu(cells.Count > 0 ? cells[0].tableCellHeight : table.rect.height / table.rowCount) };
                    foreach (TableCellData cell in cells)
                    {
                        var cellProperties = new A.TableCellProperties();
                        if (!string.IsNullOrEmpty(cell.cellBackColor))
                        {
                            cellProperties.Append(SolidFill(new ColorInfo { color = cell.cellBackColor }));
                        }
                        row.Append(new A.TableCell(TextBody<A.TextBody>(cell.TextInfo), cellProperties)
                        {
                            GridSpan = cell.numberColumnsSpanned > 1 ? new Int32Value(cell.numberColumnsSpanned) : null,
                            RowSpan = cell.numberRowsSpanned > 1 ? new Int32Value(cell.numberRowsSpanned) : null,
                        });
                    }
                    tableElement.Append(row);
                }
                return new P.GraphicFrame(
                    new P.NonVisualGraphicFrameProperties(new P.NonVisualDrawingProperties { Id = itemId, Name = "Table " + itemId }, new P.NonVisualGraphicFrameDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                    new P.Transform(new A.Offset { X = Emu(item.rect.x), Y = Emu(item.rect.y) }, new A.Extents { Cx = Emu(item.rect.width), Cy = Emu(item.rect.height) }),
                    new A.Graphic(new A.GraphicData(tableElement) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/table" }));
            }
            if (item is ITexter && item is IGraphicInfo)
            {
                bool isShape = item is LOSlideShapeData;
                var graphic = (IGraphicInfo)item;
                var shapeProperties = new P.ShapeProperties(Transform2D(item),
                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = isShape && (((LOSlideShapeData)item).SvgInfo?.svgPath ?? "").Contains(" A ") ? A.ShapeTypeValues.Ellipse : A.ShapeTypeValues.Rectangle });
                shapeProperties.Append(graphic.FillInfo.type == FillType.Color ? (OpenXmlElement)SolidFill(graphic.FillInfo.colorInfo) : new A.NoFill());
                LineInfo line = item is LOSlideShapeData ? ((LOSlideShapeData)item).LineInfo : ((LOSlideTextData)item).LineInfo;
                shapeProperties.Append(line.type == LineInfo.LineType.Single
                    ? new A.Outline(SolidFill(line.colorInfo)) { Width = (int)Emu(line.width) }
                    : new A.Outline(new A.NoFill()));
                return new P.Shape(
                    new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = itemId, Name = (isShape ? "Shape " : "TextBox ") + itemId },
                        new P.NonVisualShapeDrawingProperties { TextBox = isShape ? null : new BooleanValue(true) }, new P.ApplicationNonVisualDrawingProperties()),
                    shapeProperties,
                    TextBody<P.TextBody>(((ITexter)item).TextInfo));
            }
            return null;
        }

        private static PartTypeInfo ImageType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImagePartType.Jpeg;
                case ".gif":
                    return ImagePartType.Gif;
                case ".bmp":
                    return ImagePartType.Bmp;
                default:
                    return ImagePartType.Png;
            }
        }

        private static A.SolidFill SolidFill(ColorInfo color)
        {
            var rgb = new A.RgbColorModelHex { Val = (color?.color ?? "#000000").TrimStart('#') };
            if (color != null && color.Transparency > 0)
            {
                rgb.Append(new A.Alpha { Val = (int)Math.Round((1 - color.Transparency) * 100000) });
            }
            return new A.SolidFill(rgb);
        }

        // A text body of paragraphs and runs (size, bold, italic, underline, font and colour of each run).
        private static T TextBody<T>(TextStandardInfo textInfo) where T : OpenXmlCompositeElement, new()
        {
            var body = new T();
            body.Append(new A.BodyProperties { Wrap = textInfo?.wrapOption == true ? A.TextWrappingValues.None : A.TextWrappingValues.Square }, new A.ListStyle());
            string text = textInfo?.textContent ?? string.Empty;
            List<TextParagraphInfo> paragraphs = textInfo?.textParagraphInfoList ?? new List<TextParagraphInfo>();
            if (paragraphs.Count == 0)
            {
                body.Append(new A.Paragraph(new A.EndParagraphRunProperties { Language = "en-US" }));
            }
            foreach (TextParagraphInfo paragraphInfo in paragraphs)
            {
                var paragraph = new A.Paragraph(new A.ParagraphProperties { Alignment = Alignment(paragraphInfo.adjust) });
                foreach (CharAttrSet charAttr in paragraphInfo.charAttrSetList)
                {
                    int start = Math.Min(charAttr.startIndex, text.Length);
                    string runText = text.Substring(start, Math.Min(charAttr.endIndex, text.Length) - start).TrimEnd('\n');
                    var runProperties = new A.RunProperties
                    {
                        Language = "en-US",
                        FontSize = (int)Math.Round(charAttr.size * 100),
                        Bold = charAttr.isBold ? new BooleanValue(true) : null,
                        Italic = charAttr.isItalic ? new BooleanValue(true) : null,
                        Underline = charAttr.isUnderLine ? new EnumValue<A.TextUnderlineValues>(A.TextUnderlineValues.Single) : null,
                    };
                    if (charAttr.FillInfo?.type == FillType.Color)
                    {
                        runProperties.Append(SolidFill(charAttr.FillInfo.colorInfo));
                    }
                    if (!string.IsNullOrEmpty(charAttr.font))
                    {
                        runProperties.Append(new A.LatinFont { Typeface = charAttr.font });
                    }
                    paragraph.Append(new A.Run(runProperties, new A.Text(runText)));
                }
                body.Append(paragraph);
            }
            return body;
        }

        private static A.TextAlignmentTypeValues Alignment(string adjust)
        {
            switch (adjust)
            {
                case "center": return A.TextAlignmentTypeValues.Center;
                case "end": return A.TextAlignmentTypeValues.Right;
                case "justify": return A.TextAlignmentTypeValues.Justified;
                case "distribute": return A.TextAlignmentTypeValues.Distributed;
                default: return A.TextAlignmentTypeValues.Left;
            }
        }

        // The plainest theme a presentation's master needs: Office's colours and fonts, one style of each kind.
        private const string ThemeXml = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>"
            + "<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"Office\"><a:themeElements>"
            + "<a:clrScheme name=\"Office\"><a:dk1><a:srgbClr val=\"000000\"/></a:dk1><a:lt1><a:srgbClr val=\"FFFFFF\"/></a:lt1>"
            + "<a:dk2><a:srgbClr val=\"44546A\"/></a:dk2><a:lt2><a:srgbClr val=\"E7E6E6\"/></a:lt2><a:accent1><a:srgbClr val=\"4472C4\"/></a:accent1>"
            + "<a:accent2><a:srgbClr val=\"ED7D31\"/></a:accent2><a:accent3><a:srgbClr val=\"A5A5A5\"/></a:accent3><a:accent4><a:srgbClr val=\"FFC000\"/></a:accent4>"
            + "<a:accent5><a:srgbClr val=\"5B9BD5\"/></a:accent5><a:accent6><a:srgbClr val=\"70AD47\"/></a:accent6><a:hlink><a:srgbClr val=\"0563C1\"/></a:hlink>"
            + "<a:folHlink><a:srgbClr val=\"954F72\"/></a:folHlink></a:clrScheme>"
            + "<a:fontScheme name=\"Office\"><a:majorFont><a:latin typeface=\"Calibri Light\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>"
            + "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>"
            + "<a:fmtScheme name=\"Office\"><a:fillStyleLst><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:fillStyleLst>"
            + "<a:lnStyleLst><a:ln w=\"6350\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln><a:ln w=\"12700\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln><a:ln w=\"19050\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln></a:lnStyleLst>"
            + "<a:effectStyleLst><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle></a:effectStyleLst>"
            + "<a:bgFillStyleLst><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:bgFillStyleLst>"
            + "</a:fmtScheme></a:themeElements></a:theme>";
    }
}
