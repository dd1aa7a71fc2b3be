using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using NSVGImporter.Data;
using UnityEngine;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace PriviZo.PPTParse
{
    // The PPTX reader and writer. Parse reads a .pptx on a worker thread into LOSlide*Data (sizes
    // in points) and raises OnParseCompletedEvent, or OnParseFailedEvent for a file it cannot read;
    // the pictures are written under the temp directory. Save writes the slides it is handed back
    // to a .pptx and raises OnSaveCompletedEvent.
    public partial class PPTParseModule
    {
        private const float EmuPerPoint = 12700f;

        private static PPTParseModule _instance;

        public static PPTParseModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PPTParseModule();
                }
                return _instance;
            }
        }

        // fileId, the slides in order
        public event Action<string, List<LOSlideData>> OnParseCompletedEvent;
        // fileId, the error
        public event Action<string, string> OnParseFailedEvent;

        private string _tempDirectory;

        public bool Initialize(string tempDirectory)
        {
            _tempDirectory = tempDirectory;
            return true;
        }

        public void Parse(string fileId, string filePath)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                List<LOSlideData> slides;
                try
                {
                    slides = ReadFile(filePath);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("PPTParseModule: cannot parse {0}: {1}", filePath, e.Message);
                    OnParseFailedEvent?.Invoke(fileId, e.Message);
                    return;
                }
                OnParseCompletedEvent?.Invoke(fileId, slides);
            });
        }

        private List<LOSlideData> ReadFile(string filePath)
        {
            string imageDirectory = Path.Combine(_tempDirectory, Path.GetFileNameWithoutExtension(filePath).Trim());
            Directory.CreateDirectory(imageDirectory);
            var slides = new List<LOSlideData>();
            using (PresentationDocument document = PresentationDocument.Open(filePath, false))
            {
                PresentationPart presentationPart = document.PresentationPart;
                P.Presentation presentation = presentationPart.Presentation;
                // PowerPoint's default slide, 10 x 7.5 inches, when the file names none
                float width = (presentation.SlideSize?.Cx?.Value ?? 9144000) / EmuPerPoint;
                float height = (presentation.SlideSize?.Cy?.Value ?? 6858000) / EmuPerPoint;
                List<SlidePart> slideParts = (presentation.SlideIdList?.Elements<P.SlideId>() ?? Enumerable.Empty<P.SlideId>())
                    .Select(slideId => (SlidePart)presentationPart.GetPartById(slideId.RelationshipId)).ToList();
                foreach (SlidePart slidePart in slideParts)
                {
                    var reader = new SlideReader(slidePart, imageDirectory, presentation.DefaultTextStyle, slideParts);
                    var slide = new LOSlideData();
                    slide.PageData.Width = width;
                    slide.PageData.Height = height;
                    reader.ReadTree(slidePart.Slide.CommonSlideData.ShapeTree, Transform.Identity, slide.ItemList);
                    slides.Add(slide);
                }
            }
            return slides;
        }

        // Maps a group's child coordinates (EMU) onto the slide, in points.
        private struct Transform
        {
            public static readonly Transform Identity = new Transform { scaleX = 1f / EmuPerPoint, scaleY = 1f / EmuPerPoint };

            public float offsetX;
            public float offsetY;
            public float scaleX;
            public float scaleY;

            public SlideRect Apply(long x, long y, long cx, long cy)
            {
                return new SlideRect { x = offsetX + x * scaleX, y = offsetY + y * scaleY, width = cx * scaleX, height = cy * scaleY };
            }
        }

        private class SlideReader
        {
            private readonly SlidePart _slidePart;
            private readonly string _imageDirectory;
            private readonly A.ColorScheme _colorScheme;
            private readonly A.FontScheme _fontScheme;
            private readonly P.DefaultTextStyle _defaultTextStyle;
            private readonly List<SlidePart> _slideParts;
            // The first level's paragraph and run properties a text takes where it names none, the nearest first
            private List<A.Level1ParagraphProperties> _textStyles;

            public SlideReader(SlidePart slidePart, string imageDirectory, P.DefaultTextStyle defaultTextStyle, List<SlidePart> slideParts)
            {
                _slidePart = slidePart;
                _slideParts = slideParts;
                _imageDirectory = imageDirectory;
                _defaultTextStyle = defaultTextStyle;
                _colorScheme = slidePart.SlideLayoutPart?.SlideMasterPart?.ThemePart?.Theme?.ThemeElements?.ColorScheme;
                _fontScheme = slidePart.SlideLayoutPart?.SlideMasterPart?.ThemePart?.Theme?.ThemeElements?.FontScheme;
                _textStyles = TextStyles(null, null, new List<P.Shape>());
            }

            public void ReadTree(OpenXmlCompositeElement tree, Transform transform, List<LOSlideItemData> items)
            {
                foreach (OpenXmlElement element in tree.ChildElements)
                {
                    LOSlideItemData item = null;
                    if (element is P.Shape)
                    {
                        item = ReadShape((P.Shape)element, transform);
                    }
                    else if (element is P.Picture)
                    {
                        item = ReadPicture((P.Picture)element, transform);
                    }
                    else if (element is P.GraphicFrame)
                    {
                        item = ReadTable((P.GraphicFrame)element, transform);
                    }
                    else if (element is P.GroupShape)
                    {
                        item = ReadGroup((P.GroupShape)element, transform);
                    }
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }

            private LOSlideItemData ReadGroup(P.GroupShape group, Transform transform)
            {
                A.TransformGroup xfrm = group.GroupShapeProperties?.TransformGroup;
                var combo = new LOSlideComboData();
                combo.xmlId = group.NonVisualGroupShapeProperties?.NonVisualDrawingProperties?.Id?.Value.ToString();
                Transform inner = transform;
                if (xfrm?.Offset != null && xfrm.Extents != null && xfrm.ChildOffset != null && xfrm.ChildExtents != null)
                {
                    combo.rect = transform.Apply(xfrm.Offset.X, xfrm.Offset.Y, xfrm.Extents.Cx, xfrm.Extents.Cy);
                    float sx = xfrm.ChildExtents.Cx.Value == 0 ? 1f : (float)xfrm.Extents.Cx.Value / xfrm.ChildExtents.Cx.Value;
                    float sy = xfrm.ChildExtents.Cy.Value == 0 ? 1f : (float)xfrm.Extents.Cy.Value / xfrm.ChildExtents.Cy.Value;
                    inner.scaleX = transform.scaleX * sx;
                    inner.scaleY = transform.scaleY * sy;
                    inner.offsetX = combo.rect.x - xfrm.ChildOffset.X * inner.scaleX;
                    inner.offsetY = combo.rect.y - xfrm.ChildOffset.Y * inner.scaleY;
                }
                ReadTree(group, inner, combo.slideItemList);
                return combo;
            }

            private LOSlideItemData ReadShape(P.Shape shape, Transform transform)
            {
                P.PlaceholderShape placeholder = shape.NonVisualShapeProperties?.ApplicationNonVisualDrawingProperties?.PlaceholderShape;
                List<P.Shape> inherited = FindPlaceholderShapes(placeholder);
                A.Transform2D xfrm = shape.ShapeProperties?.Transform2D ?? inherited.Select(s => s.ShapeProperties?.Transform2D).FirstOrDefault(x => x != null);
                A.PresetGeometry geometry = shape.ShapeProperties?.GetFirstChild<A.PresetGeometry>();
                bool isTextBox = shape.NonVisualShapeProperties?.NonVisualShapeDrawingProperties?.TextBox?.Value == true;
                List<A.Level1ParagraphProperties> textStyles = _textStyles;
                _textStyles = TextStyles(shape, placeholder, inherited);
                TextStandardInfo textInfo = ReadText(shape.TextBody);
                _textStyles = textStyles;

                LOSlideItemData item;
                FillInfo fillInfo = ReadFill(shape.ShapeProperties, shape.ShapeStyle?.FillReference);
                LineInfo lineInfo = ReadLine(shape.ShapeProperties?.GetFirstChild<A.Outline>(), shape.ShapeStyle?.LineReference);
                HyperlinkInfo hyperlinkInfo = ReadHyperlink(shape.NonVisualShapeProperties?.NonVisualDrawingProperties?.GetFirstChild<A.HyperlinkOnClick>());
                if (isTextBox || placeholder != null || geometry == null)
                {
                    var text = new LOSlideTextData { TextInfo = textInfo ?? new TextStandardInfo(), FillInfo = fillInfo, LineInfo = lineInfo, HyperlinkInfo = hyperlinkInfo };
                    text.PaddingInfo = ReadPadding(shape.TextBody?.BodyProperties);
                    text.MirrorInfo = ReadMirror(xfrm);
                    item = text;
                }
                else
                {
                    var shapeData = new LOSlideShapeData { TextInfo = textInfo, FillInfo = fillInfo, LineInfo = lineInfo, HyperlinkInfo = hyperlinkInfo };
                    shapeData.PaddingInfo = ReadPadding(shape.TextBody?.BodyProperties);
                    shapeData.MirrorInfo = ReadMirror(xfrm);
                    shapeData.SvgInfo = GeometryPath(geometry.Preset?.Value ?? A.ShapeTypeValues.Rectangle, xfrm);
                    item = shapeData;
                }
                item.xmlId = shape.NonVisualShapeProperties?.NonVisualDrawingProperties?.Id?.Value.ToString();
                item.presentationClass = PresentationClass(placeholder);
                ReadTransform(item, xfrm, transform);
                return item;
            }

            private LOSlideItemData ReadPicture(P.Picture picture, Transform transform)
            {
                var image = new LOSlideImageData();
                image.xmlId = picture.NonVisualPictureProperties?.NonVisualDrawingProperties?.Id?.Value.ToString();
                image.LineInfo.type = LineInfo.LineType.No;
                image.HyperlinkInfo = ReadHyperlink(picture.NonVisualPictureProperties?.NonVisualDrawingProperties?.GetFirstChild<A.HyperlinkOnClick>());
                A.Transform2D xfrm = picture.ShapeProperties?.Transform2D;
                ReadTransform(image, xfrm, transform);
                image.MirrorInfo = ReadMirror(xfrm);
                string relationshipId = picture.BlipFill?.Blip?.Embed?.Value;
                OpenXmlPart part;
                if (!string.IsNullOrEmpty(relationshipId) && _slidePart.TryGetPartById(relationshipId, out part) && part is ImagePart)
                {
                    var imagePart = (ImagePart)part;
                    image.imagePath = Path.Combine(_imageDirectory, string.Format("Image_{0}{1}", Guid.NewGuid(), Path.GetExtension(imagePart.Uri.OriginalString)));
                    using (Stream source = imagePart.GetStream(FileMode.Open, FileAccess.Read))
                    using (FileStream target = File.Create(image.imagePath))
                    {
                        source.CopyTo(target);
                    }
                    image.IsValid = new FileInfo(image.imagePath).Length > 0;
                }
                return image;
            }

            private LOSlideItemData ReadTable(P.GraphicFrame frame, Transform transform)
            {
                A.Table table = frame.Graphic?.GraphicData?.GetFirstChild<A.Table>();
                if (table == null)
                {
                    return null;
                }
                var tableData = new LOSlideTableData();
                tableData.xmlId = frame.NonVisualGraphicFrameProperties?.NonVisualDrawingProperties?.Id?.Value.ToString();
                // The table's DrawingML: the source the render SDK draws the table's picture from.
                tableData.BinaryData = frame.OuterXml;
                P.Transform xfrm = frame.Transform;
                if (xfrm?.Offset != null && xfrm.Extents != null)
                {
                    tableData.rect = transform.Apply(xfrm.Offset.X, xfrm.Offset.Y, xfrm.Extents.Cx, xfrm.Extents.Cy);
                }
                List<long> columnWidths = table.TableGrid.Elements<A.GridColumn>().Select(c => c.Width.Value).ToList();
                List<A.TableRow> rows = table.Elements<A.TableRow>().ToList();
                tableData.rowCount = rows.Count;
                tableData.columnCount = columnWidths.Count;
                for (int r = 0; r < rows.Count; r++)
                {
                    List<A.TableCell> cells = rows[r].Elements<A.TableCell>().ToList();
                    for (int c = 0; c < cells.Count && c < columnWidths.Count; c++)
                    {
                        A.TableCell cell = cells[c];
                        var cellData = new TableCellData
                        {
                            tableRowIndex = r,
                            tableColumnIndex = c,
                            numberRowsSpanned = cell.RowSpan?.Value ?? 1,
                            numberColumnsSpanned = cell.GridSpan?.Value ?? 1,
                            isCovered = cell.HorizontalMerge?.Value == true || cell.VerticalMerge?.Value == true,
                            tableCellWidth = columnWidths[c] * transform.scaleX,
                            tableCellHeight = rows[r].Height.Value * transform.scaleY,
                            cellBackColor = ReadColor(cell.TableCellProperties?.GetFirstChild<A.SolidFill>())?.color,
                            TextInfo = ReadText(cell.TextBody)
                        };
                        tableData.tableCellList.Add(cellData);
                    }
                }
                return tableData;
            }

            // A click's link: its action ("ppaction://hlinkfile", ...; none for a web address), its target (a jump's
            // slide as "slideN.xml", N its place from 1) and tip.
            private HyperlinkInfo ReadHyperlink(A.HyperlinkOnClick click)
            {
                var info = new HyperlinkInfo();
                if (click != null)
                {
                    info.action = click.Action?.Value;
                    info.tooltip = click.Tooltip?.Value;
                    string relationshipId = click.Id?.Value;
                    HyperlinkRelationship relationship = string.IsNullOrEmpty(relationshipId) ? null : _slidePart.HyperlinkRelationships.FirstOrDefault(r => r.Id == relationshipId);
                    info.target = relationship?.Uri.OriginalString;
                    OpenXmlPart slide;
                    if (relationship == null && !string.IsNullOrEmpty(relationshipId) && _slidePart.TryGetPartById(relationshipId, out slide) && slide is SlidePart)
                    {
                        info.target = string.Format("slide{0}.xml", _slideParts.IndexOf((SlidePart)slide) + 1);
                    }
                }
                return info;
            }

            private void ReadTransform(LOSlideItemData item, A.Transform2D xfrm, Transform transform)
            {
                if (xfrm?.Offset != null && xfrm.Extents != null)
                {
                    item.rect = transform.Apply(xfrm.Offset.X, xfrm.Offset.Y, xfrm.Extents.Cx, xfrm.Extents.Cy);
                    float turn = (xfrm.Rotation?.Value ?? 0) / 60000f;
                    if (turn != 0)
                    {
                        // The file turns the box clockwise about its centre; the item data takes the
                        // turn anticlockwise and the box's place as its turned top-left corner.
                        item.rotation = -turn;
                        double angle = turn * Math.PI / 180;
                        float halfWidth = item.rect.width / 2, halfHeight = item.rect.height / 2;
                        float centerX = item.rect.x + halfWidth, centerY = item.rect.y + halfHeight;
                        item.rect.x = centerX - (float)(halfWidth * Math.Cos(angle) - halfHeight * Math.Sin(angle));
                        item.rect.y = centerY - (float)(halfWidth * Math.Sin(angle) + halfHeight * Math.Cos(angle));
                    }
                }
            }

            private static MirrorInfo ReadMirror(A.Transform2D xfrm)
            {
                return new MirrorInfo { horizontal = xfrm?.HorizontalFlip?.Value == true, vertical = xfrm?.VerticalFlip?.Value == true };
            }

            private static PaddingInfo ReadPadding(A.BodyProperties bodyProperties)
            {
                // PowerPoint's default insets: 0.1 inch left and right, 0.05 inch top and bottom
                return new PaddingInfo
                {
                    paddingLeft = (bodyProperties?.LeftInset?.Value ?? 91440) / EmuPerPoint,
                    paddingRight = (bodyProperties?.RightInset?.Value ?? 91440) / EmuPerPoint,
                    paddingTop = (bodyProperties?.TopInset?.Value ?? 45720) / EmuPerPoint,
                    paddingBottom = (bodyProperties?.BottomInset?.Value ?? 45720) / EmuPerPoint,
                };
            }

            // The layout's and the master's placeholders of a placeholder's kind, whose box and text style it takes
            // where it has none of its own.
            private List<P.Shape> FindPlaceholderShapes(P.PlaceholderShape placeholder)
            {
                var found = new List<P.Shape>();
                if (placeholder == null)
                {
                    return found;
                }
                var trees = new List<P.ShapeTree>
                {
                    _slidePart.SlideLayoutPart?.SlideLayout?.CommonSlideData?.ShapeTree,
                    _slidePart.SlideLayoutPart?.SlideMasterPart?.SlideMaster?.CommonSlideData?.ShapeTree
                };
                foreach (P.ShapeTree tree in trees.Where(t => t != null))
                {
                    P.Shape match = tree.Elements<P.Shape>().FirstOrDefault(shape =>
                    {
                        P.PlaceholderShape other = shape.NonVisualShapeProperties?.ApplicationNonVisualDrawingProperties?.PlaceholderShape;
                        return other != null && PlaceholderType(other) == PlaceholderType(placeholder)
                            && (placeholder.Index == null || other.Index == null || other.Index.Value == placeholder.Index.Value || tree != trees[0]);
                    });
                    if (match != null)
                    {
                        found.Add(match);
                    }
                }
                return found;
            }

            // The text styles of a shape's text, the nearest first: its own list style, its placeholder's on the
            // layout and master, the master's text style of its kind (title, body or other), the presentation's.
            private List<A.Level1ParagraphProperties> TextStyles(P.Shape shape, P.PlaceholderShape placeholder, List<P.Shape> inherited)
            {
                var styles = new List<OpenXmlCompositeElement>();
                if (shape != null)
                {
                    styles.Add(shape.TextBody?.ListStyle);
                }
                styles.AddRange(inherited.Select(s => (OpenXmlCompositeElement)s.TextBody?.ListStyle));
                P.TextStyles textStyles = _slidePart.SlideLayoutPart?.SlideMasterPart?.SlideMaster?.TextStyles;
                if (placeholder == null)
                {
                    styles.Add(_defaultTextStyle);
                    styles.Add(textStyles?.OtherStyle);
                }
                else
                {
                    P.PlaceholderValues type = PlaceholderType(placeholder);
                    styles.Add(type == P.PlaceholderValues.Title ? (OpenXmlCompositeElement)textStyles?.TitleStyle
                        : type == P.PlaceholderValues.Body || type == P.PlaceholderValues.SubTitle || type == P.PlaceholderValues.Object ? textStyles?.BodyStyle : textStyles?.OtherStyle);
                }
                var defaults = styles.Where(style => style != null)
                    .Select(style => style.GetFirstChild<A.Level1ParagraphProperties>())
                    .Where(properties => properties != null).ToList();
                // A shape's style names the colour of its text (PowerPoint's shapes: white on the accent fill)
                OpenXmlElement styleColor = (OpenXmlElement)shape?.ShapeStyle?.FontReference?.GetFirstChild<A.SchemeColor>() ?? shape?.ShapeStyle?.FontReference?.GetFirstChild<A.RgbColorModelHex>();
                if (styleColor != null)
                {
                    defaults.Insert(0, new A.Level1ParagraphProperties(new A.DefaultRunProperties(new A.SolidFill(styleColor.CloneNode(true)))));
                }
                return defaults;
            }

            private static P.PlaceholderValues PlaceholderType(P.PlaceholderShape placeholder)
            {
                P.PlaceholderValues type = placeholder.Type?.Value ?? P.PlaceholderValues.Body;
                return type == P.PlaceholderValues.CenteredTitle ? P.PlaceholderValues.Title : type;
            }

            private static string PresentationClass(P.PlaceholderShape placeholder)
            {
                if (placeholder == null)
                {
                    return null;
                }
                P.PlaceholderValues type = placeholder.Type?.Value ?? P.PlaceholderValues.Body;
                if (type == P.PlaceholderValues.Title || type == P.PlaceholderValues.CenteredTitle) return "title";
                if (type == P.PlaceholderValues.SubTitle) return "subtitle";
                if (type == P.PlaceholderValues.Footer) return "footer";
                if (type == P.PlaceholderValues.DateAndTime) return "date-time";
                if (type == P.PlaceholderValues.SlideNumber) return "page-number";
                if (type == P.PlaceholderValues.Header) return "header";
                return "outline";
            }

            private static SvgInfo GeometryPath(A.ShapeTypeValues preset, A.Transform2D xfrm)
            {
                float w = (xfrm?.Extents?.Cx?.Value ?? EmuPerPoint) / EmuPerPoint;
                float h = (xfrm?.Extents?.Cy?.Value ?? EmuPerPoint) / EmuPerPoint;
                string path;
                if (preset == A.ShapeTypeValues.Ellipse)
                {
                    path = string.Format(System.Globalization.CultureInfo.InvariantCulture, "M 0 {1} A {0} {1} 0 1 1 {2} {1} A {0} {1} 0 1 1 0 {1} Z", w / 2, h / 2, w);
                }
                else if (preset == A.ShapeTypeValues.Triangle)
                {
                    path = string.Format(System.Globalization.CultureInfo.InvariantCulture, "M {0} 0 L {1} {2} L 0 {2} Z", w / 2, w, h);
                }
                else
                {
                    // A rectangle, and the outline of a preset this reader does not draw
                    path = string.Format(System.Globalization.CultureInfo.InvariantCulture, "M 0 0 L {0} 0 L {0} {1} L 0 {1} Z", w, h);
                }
                return new SvgInfo { svgPath = path, viewbox = new MPointF(w, h) };
            }

            private FillInfo ReadFill(OpenXmlCompositeElement properties, A.FillReference styleFill)
            {
                var fill = new FillInfo { type = FillType.No };
                if (properties?.GetFirstChild<A.SolidFill>() != null)
                {
                    fill.type = FillType.Color;
                    fill.colorInfo = ReadColor(properties.GetFirstChild<A.SolidFill>());
                }
                else if (properties?.GetFirstChild<A.NoFill>() == null && styleFill != null && (styleFill.Index?.Value ?? 0) > 0)
                {
                    fill.type = FillType.Color;
                    fill.colorInfo = ReadColor(styleFill);
                }
                return fill;
            }

            private LineInfo ReadLine(A.Outline outline, A.LineReference styleLine)
            {
                var line = new LineInfo { type = LineInfo.LineType.No };
                if (outline?.GetFirstChild<A.NoFill>() != null)
                {
                    return line;
                }
                if (outline?.GetFirstChild<A.SolidFill>() != null)
                {
                    line.type = LineInfo.LineType.Single;
                    line.colorInfo = ReadColor(outline.GetFirstChild<A.SolidFill>());
                }
                else if (styleLine != null && (styleLine.Index?.Value ?? 0) > 0)
                {
                    line.type = LineInfo.LineType.Single;
                    line.colorInfo = ReadColor(styleLine);
                }
                // PowerPoint's default line is 0.75 pt
                line.width = line.type == LineInfo.LineType.No ? 0f : (outline?.Width?.Value ?? 9525) / EmuPerPoint;
                return line;
            }

            // The colour of a fill: an RGB value, or a colour of the theme's scheme, with its alpha.
            private ColorInfo ReadColor(OpenXmlCompositeElement fill)
            {
                if (fill == null)
                {
                    return null;
                }
                string hex = null;
                OpenXmlCompositeElement color = fill.GetFirstChild<A.RgbColorModelHex>();
                if (color != null)
                {
                    hex = ((A.RgbColorModelHex)color).Val?.Value;
                }
                else if ((color = fill.GetFirstChild<A.SchemeColor>()) != null)
                {
                    hex = SchemeColor(((A.SchemeColor)color).Val?.Value);
                }
                if (hex == null)
                {
                    return new ColorInfo { color = "#000000" };
                }
                A.Alpha alpha = color.GetFirstChild<A.Alpha>();
                return new ColorInfo { color = "#" + hex.ToUpperInvariant(), Transparency = alpha == null ? 0f : 1f - alpha.Val.Value / 100000f };
            }

            // A typeface, or the theme's heading (+mj-lt) or body (+mn-lt) font
            private string FontName(string typeface)
            {
                if (typeface == "+mj-lt")
                {
                    return _fontScheme?.MajorFont?.LatinFont?.Typeface?.Value;
                }
                if (typeface == "+mn-lt")
                {
                    return _fontScheme?.MinorFont?.LatinFont?.Typeface?.Value;
                }
                return typeface;
            }

            private string SchemeColor(A.SchemeColorValues? value)
            {
                if (_colorScheme == null || value == null)
                {
                    return null;
                }
                A.SchemeColorValues v = value.Value;
                OpenXmlCompositeElement entry = null;
                if (v == A.SchemeColorValues.Text1 || v == A.SchemeColorValues.Dark1) entry = _colorScheme.Dark1Color;
                else if (v == A.SchemeColorValues.Background1 || v == A.SchemeColorValues.Light1) entry = _colorScheme.Light1Color;
                else if (v == A.SchemeColorValues.Text2 || v == A.SchemeColorValues.Dark2) entry = _colorScheme.Dark2Color;
                else if (v == A.SchemeColorValues.Background2 || v == A.SchemeColorValues.Light2) entry = _colorScheme.Light2Color;
                else if (v == A.SchemeColorValues.Accent1) entry = _colorScheme.Accent1Color;
                else if (v == A.SchemeColorValues.Accent2) entry = _colorScheme.Accent2Color;
                else if (v == A.SchemeColorValues.Accent3) entry = _colorScheme.Accent3Color;
                else if (v == A.SchemeColorValues.Accent4) entry = _colorScheme.Accent4Color;
                else if (v == A.SchemeColorValues.Accent5) entry = _colorScheme.Accent5Color;
                else if (v == A.SchemeColorValues.Accent6) entry = _colorScheme.Accent6Color;
                else if (v == A.SchemeColorValues.Hyperlink) entry = _colorScheme.Hyperlink;
                else if (v == A.SchemeColorValues.FollowedHyperlink) entry = _colorScheme.FollowedHyperlinkColor;
                return entry?.GetFirstChild<A.RgbColorModelHex>()?.Val?.Value ?? entry?.GetFirstChild<A.SystemColor>()?.LastColor?.Value;
            }

            // The text of a text body: paragraphs joined by '\n' (the break ends its paragraph), each with its runs.
            private TextStandardInfo ReadText(OpenXmlCompositeElement textBody)
            {
                if (textBody == null)
                {
                    return null;
                }
                var info = new TextStandardInfo { textFontSize = 18f, textColor = "#000000", textVerticalAlign = "top", textHorizontalAlign = "left" };
                A.BodyProperties bodyProperties = textBody.GetFirstChild<A.BodyProperties>();
                if (bodyProperties != null)
                {
                    A.TextAnchoringTypeValues anchor = bodyProperties.Anchor?.Value ?? A.TextAnchoringTypeValues.Top;
                    info.textVerticalAlign = anchor == A.TextAnchoringTypeValues.Center ? "middle" : anchor == A.TextAnchoringTypeValues.Bottom ? "bottom" : "top";
                    info.wrapOption = bodyProperties.Wrap?.Value == A.TextWrappingValues.None;
                    A.NormalAutoFit autoFit = bodyProperties.GetFirstChild<A.NormalAutoFit>();
                    if (autoFit != null)
                    {
                        info.textBoxArrangementType = TextBoxArrangementType.AdjustedFontSize;
                        info.fontScale = (autoFit.FontScale?.Value ?? 100000) / 100000f;
                    }
                    else if (bodyProperties.GetFirstChild<A.ShapeAutoFit>() != null)
                    {
                        info.textBoxArrangementType = TextBoxArrangementType.FlexibleAdjustment;
                    }
                }
                var text = new System.Text.StringBuilder();
                List<A.Paragraph> paragraphs = textBody.Elements<A.Paragraph>().ToList();
                for (int i = 0; i < paragraphs.Count; i++)
                {
                    var paragraphInfo = new TextParagraphInfo { startIndex = text.Length, adjust = "start" };
                    A.TextAlignmentTypeValues? alignment = paragraphs[i].ParagraphProperties?.Alignment?.Value ?? _textStyles.Select(l => l.Alignment?.Value).FirstOrDefault(v => v != null);
                    if (alignment != null)
                    {
                        paragraphInfo.adjust = alignment == A.TextAlignmentTypeValues.Center ? "center" : alignment == A.TextAlignmentTypeValues.Right ? "end"
                            : alignment == A.TextAlignmentTypeValues.Justified ? "justify" : alignment == A.TextAlignmentTypeValues.Distributed ? "distribute" : "start";
                    }
                    // The line spacing: a percentage (in thousandths) as a multiple, or points (in hundredths) as a fixed
                    // height in centimetres; single where neither the paragraph nor its styles name one
                    A.LineSpacing lineSpacing = paragraphs[i].ParagraphProperties?.LineSpacing ?? _textStyles.Select(l => l.LineSpacing).FirstOrDefault(v => v != null);
                    paragraphInfo.lineHeightIsFixedValue = lineSpacing?.SpacingPoints != null;
                    paragraphInfo.lineHeight = paragraphInfo.lineHeightIsFixedValue ? lineSpacing.SpacingPoints.Val / 100f * 2.54f / 72f : (lineSpacing?.SpacingPercent?.Val?.Value ?? 100000) / 100000f;
                    foreach (OpenXmlElement child in paragraphs[i].ChildElements)
                    {
                        string runText = child is A.Run ? ((A.Run)child).Text?.Text : child is A.Break ? "\n" : child is A.Field ? ((A.Field)child).Text?.Text : null;
                        if (string.IsNullOrEmpty(runText))
                        {
                            continue;
                        }
                        var charAttr = ReadRunProperties(child.GetFirstChild<A.RunProperties>() ?? (OpenXmlCompositeElement)paragraphs[i].GetFirstChild<A.EndParagraphRunProperties>());
                        charAttr.HyperlinkInfo = ReadHyperlink(child.GetFirstChild<A.RunProperties>()?.GetFirstChild<A.HyperlinkOnClick>());
                        charAttr.startIndex = text.Length;
                        text.Append(runText);
                        charAttr.endIndex = text.Length;
                        paragraphInfo.charAttrSetList.Add(charAttr);
                    }
                    if (i < paragraphs.Count - 1)
                    {
                        text.Append('\n');
                    }
                    paragraphInfo.endIndex = Math.Max(paragraphInfo.startIndex, text.Length - 1);
                    info.textParagraphInfoList.Add(paragraphInfo);
                }
                info.textContent = text.ToString();
                if (info.textParagraphInfoList.Count > 0)
                {
                    info.textHorizontalAlign = info.textParagraphInfoList[0].adjust == "start" ? "left" : info.textParagraphInfoList[0].adjust == "end" ? "right" : info.textParagraphInfoList[0].adjust;
                }
                CharAttrSet first = info.textParagraphInfoList.SelectMany(p => p.charAttrSetList).FirstOrDefault();
                if (first != null)
                {
                    info.textFont = first.font;
                    info.textFontSize = first.size;
                    info.textColor = first.FillInfo.colorInfo.color;
                    info.isTextBold = first.isBold;
                    info.isTextItalic = first.isItalic;
                    info.isTextUnderLine = first.isUnderLine;
                }
                return info;
            }

            private CharAttrSet ReadRunProperties(OpenXmlCompositeElement properties)
            {
                var charAttr = new CharAttrSet { size = 18f, textPosition = "0%" };
                var chain = new List<A.TextCharacterPropertiesType>();
                if (properties is A.TextCharacterPropertiesType)
                {
                    chain.Add((A.TextCharacterPropertiesType)properties);
                }
                chain.AddRange(_textStyles.Select(l => l.GetFirstChild<A.DefaultRunProperties>()).Where(d => d != null));
                charAttr.FillInfo.type = FillType.Color;
                charAttr.FillInfo.colorInfo = ReadColor(chain.Select(c => c.GetFirstChild<A.SolidFill>()).FirstOrDefault(f => f != null)) ?? new ColorInfo { color = "#000000" };
                charAttr.LineInfo.type = LineInfo.LineType.No;
                charAttr.size = (chain.Select(c => c.FontSize?.Value).FirstOrDefault(v => v != null) ?? 1800) / 100f;
                charAttr.isBold = chain.Select(c => c.Bold?.Value).FirstOrDefault(v => v != null) == true;
                charAttr.isItalic = chain.Select(c => c.Italic?.Value).FirstOrDefault(v => v != null) == true;
                A.TextUnderlineValues? underline = chain.Select(c => c.Underline?.Value).FirstOrDefault(v => v != null);
                charAttr.isUnderLine = underline != null && underline != A.TextUnderlineValues.None;
                charAttr.underLineStyle = "solid";
                charAttr.underLineType = underline == A.TextUnderlineValues.Double ? "double" : "single";
                charAttr.underLineColor = charAttr.FillInfo.colorInfo.color;
                A.TextStrikeValues? strike = chain.Select(c => c.Strike?.Value).FirstOrDefault(v => v != null);
                charAttr.isStrikethrough = strike != null && strike != A.TextStrikeValues.NoStrike;
                charAttr.strikeLineType = strike == A.TextStrikeValues.DoubleStrike ? "double" : "single";
                // The baseline shift is in thousandths of a percent
                charAttr.textPosition = ((chain.Select(c => c.Baseline?.Value).FirstOrDefault(v => v != null) ?? 0) / 1000f).ToString(System.Globalization.CultureInfo.InvariantCulture) + "%";
                charAttr.font = FontName(chain.Select(c => c.GetFirstChild<A.LatinFont>()?.Typeface?.Value).FirstOrDefault(v => v != null));
                return charAttr;
            }
        }
    }
}
