using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace PriviZo.Tests.Editor
{
    // A small 16:9 deck as PowerPoint lays one out: slide 1 holds a title placeholder (its box only in
    // the layout, its alignment, size and weight only in the master's title style), a picture and a filled rectangle;
    // slide 2 a text box (a 20 pt left inset) of two paragraphs, the first a link back to slide 1, the second of 1.5 line spacing.
    internal static class PptxDeck
    {
        internal const long Emu = 12700;

        internal static byte[] PictureBytes()
        {
            using (var bitmap = new Bitmap(4, 3))
            using (var stream = new MemoryStream())
            {
                bitmap.SetPixel(1, 1, Color.Blue);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        internal static void Write(string path)
        {
            using (PresentationDocument document = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
            {
                PresentationPart presentationPart = document.AddPresentationPart();
                SlideMasterPart masterPart = presentationPart.AddNewPart<SlideMasterPart>("rId1");
                SlideLayoutPart layoutPart = masterPart.AddNewPart<SlideLayoutPart>("rId1");
                layoutPart.AddPart(masterPart, "rId1");
                ThemePart themePart = masterPart.AddNewPart<ThemePart>("rId2");
                themePart.Theme = new A.Theme(new A.ThemeElements(
                    new A.ColorScheme(
                        new A.Dark1Color(new A.RgbColorModelHex { Val = "000000" }), new A.Light1Color(new A.RgbColorModelHex { Val = "FFFFFF" }),
                        new A.Dark2Color(new A.RgbColorModelHex { Val = "44546A" }), new A.Light2Color(new A.RgbColorModelHex { Val = "E7E6E6" }),
                        new A.Accent1Color(new A.RgbColorModelHex { Val = "4472C4" }), new A.Accent2Color(new A.RgbColorModelHex { Val = "ED7D31" }),
                        new A.Accent3Color(new A.RgbColorModelHex { Val = "A5A5A5" }), new A.Accent4Color(new A.RgbColorModelHex { Val = "FFC000" }),
                        new A.Accent5Color(new A.RgbColorModelHex { Val = "5B9BD5" }), new A.Accent6Color(new A.RgbColorModelHex { Val = "70AD47" }),
                        new A.Hyperlink(new A.RgbColorModelHex { Val = "0563C1" }), new A.FollowedHyperlinkColor(new A.RgbColorModelHex { Val = "954F72" })) { Name = "Office" },
                    new A.FontScheme(new A.MajorFont(new A.LatinFont { Typeface = "Calibri" }, new A.EastAsianFont { Typeface = "" }, new A.ComplexScriptFont { Typeface = "" }),
                        new A.MinorFont(new A.LatinFont { Typeface = "Calibri" }, new A.EastAsianFont { Typeface = "" }, new A.ComplexScriptFont { Typeface = "" })) { Name = "Office" },
                    new A.FormatScheme(new A.FillStyleList(), new A.LineStyleList(), new A.EffectStyleList(), new A.BackgroundFillStyleList()) { Name = "Office" })) { Name = "Office" };
                // The layout's title box: 0.5 in from the left, 0.25 in from the top, 12.33 x 1.25 in
                layoutPart.SlideLayout = new P.SlideLayout(new P.CommonSlideData(Tree(
                    new P.Shape(
                        new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = 2U, Name = "Title" }, new P.NonVisualShapeDrawingProperties(),
                            new P.ApplicationNonVisualDrawingProperties(new P.PlaceholderShape { Type = P.PlaceholderValues.Title })),
                        new P.ShapeProperties(Xfrm(36, 18, 888, 90)),
                        new P.TextBody(new A.BodyProperties(), new A.Paragraph())))));
                masterPart.SlideMaster = new P.SlideMaster(new P.CommonSlideData(Tree()),
                    new P.ColorMap { Background1 = A.ColorSchemeIndexValues.Light1, Text1 = A.ColorSchemeIndexValues.Dark1, Background2 = A.ColorSchemeIndexValues.Light2, Text2 = A.ColorSchemeIndexValues.Dark2,
                        Accent1 = A.ColorSchemeIndexValues.Accent1, Accent2 = A.ColorSchemeIndexValues.Accent2, Accent3 = A.ColorSchemeIndexValues.Accent3, Accent4 = A.ColorSchemeIndexValues.Accent4,
                        Accent5 = A.ColorSchemeIndexValues.Accent5, Accent6 = A.ColorSchemeIndexValues.Accent6, Hyperlink = A.ColorSchemeIndexValues.Hyperlink, FollowedHyperlink = A.ColorSchemeIndexValues.FollowedHyperlink },
                    new P.SlideLayoutIdList(new P.SlideLayoutId { Id = 2147483649U, RelationshipId = "rId1" }),
                    // The master's title style: centred, 44 pt bold
                    new P.TextStyles(new P.TitleStyle(new A.Level1ParagraphProperties(new A.DefaultRunProperties { FontSize = 4400, Bold = true }) { Alignment = A.TextAlignmentTypeValues.Center }),
                        new P.BodyStyle(), new P.OtherStyle()));
                presentationPart.Presentation = new P.Presentation(
                    new P.SlideMasterIdList(new P.SlideMasterId { Id = 2147483648U, RelationshipId = "rId1" }),
                    new P.SlideIdList(new P.SlideId { Id = 256U, RelationshipId = "rId3" }, new P.SlideId { Id = 257U, RelationshipId = "rId4" }),
                    new P.SlideSize { Cx = 12192000, Cy = 6858000 },
                    new P.NotesSize { Cx = 6858000, Cy = 9144000 });

                SlidePart first = presentationPart.AddNewPart<SlidePart>("rId3");
                first.AddPart(layoutPart, "rId1");
                ImagePart imagePart = first.AddImagePart(ImagePartType.Png, "rId2");
                using (var stream = new MemoryStream(PictureBytes()))
                {
                    imagePart.FeedData(stream);
                }
                first.Slide = new P.Slide(new P.CommonSlideData(Tree(
                    new P.Shape(
                        new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = 2U, Name = "Title 1" }, new P.NonVisualShapeDrawingProperties(),
                            new P.ApplicationNonVisualDrawingProperties(new P.PlaceholderShape { Type = P.PlaceholderValues.Title })),
                        new P.ShapeProperties(),
                        new P.TextBody(new A.BodyProperties(), new A.Paragraph(
                            new A.Run(new A.RunProperties(new A.SolidFill(new A.RgbColorModelHex { Val = "C00000" })), new A.Text("Quarterly Report"))))),
                    new P.Picture(
                        new P.NonVisualPictureProperties(new P.NonVisualDrawingProperties { Id = 3U, Name = "Picture 2" }, new P.NonVisualPictureDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                        new P.BlipFill(new A.Blip { Embed = "rId2" }, new A.Stretch(new A.FillRectangle())),
                        new P.ShapeProperties(Xfrm(100, 150, 320, 240), new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })),
                    new P.Shape(
                        new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = 4U, Name = "Rectangle 3" }, new P.NonVisualShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                        new P.ShapeProperties(Xfrm(500, 200, 200, 100), new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle },
                            new A.SolidFill(new A.RgbColorModelHex { Val = "00B050" }), new A.Outline(new A.NoFill()))))));

                SlidePart second = presentationPart.AddNewPart<SlidePart>("rId4");
                second.AddPart(layoutPart, "rId1");
                second.AddPart(first, "rId2");
                second.Slide = new P.Slide(new P.CommonSlideData(Tree(
                    new P.Shape(
                        new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = 2U, Name = "TextBox 1" }, new P.NonVisualShapeDrawingProperties { TextBox = true },
                            new P.ApplicationNonVisualDrawingProperties()),
                        new P.ShapeProperties(Xfrm(80, 300, 400, 60), new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }, new A.NoFill()),
                        new P.TextBody(new A.BodyProperties { Wrap = A.TextWrappingValues.Square, LeftInset = 254000 }, new A.ListStyle(),
                            new A.Paragraph(new A.Run(new A.RunProperties(new A.HyperlinkOnClick { Id = "rId2", Action = "ppaction://hlinksldjump" }) { FontSize = 2400 }, new A.Text("Second page"))),
                            new A.Paragraph(new A.ParagraphProperties(new A.LineSpacing(new A.SpacingPercent { Val = 150000 })) { Alignment = A.TextAlignmentTypeValues.Center },
                                new A.Run(new A.RunProperties { FontSize = 1800, Italic = true }, new A.Text("Line two"))))))));
                presentationPart.Presentation.Save();
            }
        }

        // The deck, with a table of the rows and columns on the first slide, in the box (points).
        internal static void WriteWithTable(string path, int rows, int columns, long x, long y, long width, long height)
        {
            Write(path);
            AddTable(path, true, rows, columns, x, y, width, height);
        }

        // A table as above on the slide with the picture (first) or on the other.
        internal static void AddTable(string path, bool first, int rows, int columns, long x, long y, long width, long height)
        {
            using (PresentationDocument document = PresentationDocument.Open(path, true))
            {
                var grid = new A.TableGrid();
                for (int c = 0; c < columns; c++)
                    grid.Append(new A.GridColumn { Width = width * Emu / columns });
                var table = new A.Table(new A.TableProperties(), grid);
                for (int r = 0; r < rows; r++)
                {
                    var row = new A.TableRow { Height = height * Emu / rows };
                    for (int c = 0; c < columns; c++)
                        row.Append(new A.TableCell(new A.TextBody(new A.BodyProperties(), new A.Paragraph(new A.Run(new A.Text("r" + r + "c" + c)))), new A.TableCellProperties()));
                    table.Append(row);
                }
                P.Slide slide = document.PresentationPart.SlideParts.First(p => p.Slide.CommonSlideData.ShapeTree.Elements<P.Picture>().Any() == first).Slide;
                slide.CommonSlideData.ShapeTree.Append(new P.GraphicFrame(
                    new P.NonVisualGraphicFrameProperties(new P.NonVisualDrawingProperties { Id = 5U, Name = "Table 4" }, new P.NonVisualGraphicFrameDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                    new P.Transform(new A.Offset { X = x * Emu, Y = y * Emu }, new A.Extents { Cx = width * Emu, Cy = height * Emu }),
                    new A.Graphic(new A.GraphicData(table) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/table" })));
                slide.Save();
            }
        }

        // A box in points
        internal static A.Transform2D Xfrm(long x, long y, long width, long height)
        {
            return new A.Transform2D(new A.Offset { X = x * Emu, Y = y * Emu }, new A.Extents { Cx = width * Emu, Cy = height * Emu });
        }

        private static P.ShapeTree Tree(params OpenXmlElement[] elements)
        {
            var tree = new P.ShapeTree(
                new P.NonVisualGroupShapeProperties(new P.NonVisualDrawingProperties { Id = 1U, Name = "" }, new P.NonVisualGroupShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                new P.GroupShapeProperties(new A.TransformGroup()));
            tree.Append(elements);
            return tree;
        }
    }
}
