using System;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using HeadFoot;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using RenleNix.TomatoModule;
using UnityEngine;
using Xunit;
using Attribute = PriviZo.FlyingText3D.Attribute;

namespace PriviZo.Tests.FlyingText3D
{
    public class TextTests
    {
        // The plug-ins start as the program starts them; the module of PriviZoFlyingText3DPlugin/
        // reads the font through WWW.
        internal static void StartTextModule()
        {
            if (!FlyingText.IsInitialized)
            {
                EngineLoop.Reset();
                new UIEditorBootstrapper().Run();
                Assert.True(EngineLoop.RunUntil(() => FlyingText.IsInitialized, 10f));
            }
            DependencyInjection.Init();
        }

        private static Attribute Layout(string text, float width, Justify justify = Justify.Left,
            VerticalAlign align = VerticalAlign.UpperLeft)
        {
            var textInfo = TextInfo.DefaultTextInfo();
            textInfo.text = text;
            textInfo.verticalAlign = align;
            textInfo.textWidth = width;
            textInfo.paragraphExtend.justify = justify;
            var attribute = FlyingText.ParseToAttribute(textInfo);
            TextDataConversionUtility.Conversion(ref attribute);
            return attribute;
        }

        private static string LineText(LineInfo line)
        {
            return new string(line.wordInfos.Select(w => w.character).Where(c => c != '\n').ToArray());
        }

        [Fact]
        public void ConversionGivesLinesAndGlyphsFollowingTheTextAndFont()
        {
            StartTextModule();
            var attribute = Layout("Wide\nil", 500);

            Assert.Equal(new[] { "Wide", "il" }, attribute.lineInfos.Select(LineText));
            var first = attribute.lineInfos[0];
            var second = attribute.lineInfos[1];
            // Glyphs run left to right, each by its own advance in the font.
            var xs = first.wordInfos.Take(4).Select(w => w.positionX).ToArray();
            Assert.Equal(xs.OrderBy(x => x), xs);
            Assert.True(first.wordInfos[0].width > second.wordInfos[0].width);
            Assert.True(first.wordInfos.All(w => w.character == '\n' || w.glyphData.verticeCount > 0));
            // The second line sits one line height lower.
            Assert.Equal(first.height, first.positionY - second.positionY, 3);
            Assert.Equal(first.width, attribute.realWidth, 3);
        }

        [Fact]
        public void NarrowBoxWrapsAndCentredLinesShareTheirSpareWidth()
        {
            StartTextModule();
            var wide = Layout("aaaa bbbb cccc", 1000);
            Assert.Single(wide.lineInfos);
            var lineWidth = wide.lineInfos[0].width;

            // Room for about half the text: the line breaks before the word that would overflow.
            var narrow = Layout("aaaa bbbb cccc", lineWidth / 2 + 20, Justify.Center);
            Assert.True(narrow.lineInfos.Count >= 2);
            Assert.Equal("aaaa bbbb cccc", string.Concat(narrow.lineInfos.Select(LineText)));
            // Lines break between words, not inside one.
            Assert.All(narrow.lineInfos, l => Assert.All(LineText(l).Trim().Split(' '), w => Assert.Equal(4, w.Length)));
            var boxWidth = narrow.textWidth - narrow.padding.Horizontal;
            foreach (var line in narrow.lineInfos)
            {
                Assert.True(line.width <= boxWidth);
                Assert.Equal(line.lineLeftEmpty, line.lineRightEmpty, 3);
            }
        }

        [Fact]
        public void TextThatFlowsIntoASecondColumnIsMeasuredToTheEndOfItsLastLine()
        {
            StartTextModule();
            // A box one and a half lines tall with two columns: the second line opens the second column.
            var textInfo = TextInfo.DefaultTextInfo();
            textInfo.text = "Wide\nil";
            textInfo.textWidth = 500;
            textInfo.textHeight = Layout("Wide", 500).lineInfos[0].height * 1.5f + textInfo.padding.Vertical;
            textInfo.columnCount = 2;
            textInfo.columnInterval = 10;
            var attribute = FlyingText.ParseToAttribute(textInfo);
            TextDataConversionUtility.Conversion(ref attribute);

            Assert.Equal(new[] { 0, 1 }, attribute.lineInfos.Select(l => l.columnIndex));
            var last = attribute.lineInfos[1];
            Assert.Equal(last.positionX + last.width, attribute.realWidth, 3);
        }

        [Fact]
        public void MissingGlyphsAndEmptyTextAndRightAlignedLinesEndAtTheBoxUnlessTheBlockIsCentred()
        {
            StartTextModule();
            // A character the font lacks is left out; the others are laid out as usual.
            var missing = Layout("a\uE000b", 300);
            Assert.Equal("ab", LineText(missing.lineInfos[0]));

            var empty = Layout("", 300);
            Assert.Empty(empty.lineInfos);
            Assert.True(empty.realHeight > 0);

            var right = Layout("ab", 300, Justify.Right);
            var line = right.lineInfos[0];
            var last = line.wordInfos[line.wordInfos.Count - 1];
            Assert.Equal(300 - right.padding.Horizontal, last.positionX + last.width, 2);

            // A centred block moves the right-aligned line to the middle of the box.
            var centred = Layout("ab", 300, Justify.Right, VerticalAlign.MiddleCenter).lineInfos[0];
            var spare = 300 - right.padding.Horizontal - centred.width;
            Assert.Equal(spare / 2, centred.wordInfos[0].positionX, 2);
        }

        [Fact]
        public void GlyphWithHoleIsTriangulatedToItsOutlineArea()
        {
            StartTextModule();
            var font = FlyingText.GetFont(Text3DSetting.FontName, true);
            Assert.True(font.SetGlyphMeshData('O', 8, true, 0, WordArtGlyphType.None));
            var glyph = font.glyphs['O'];
            Assert.Equal(2, glyph.contours.Count);

            float Polygon(int start, int count)
            {
                var a = 0f;
                for (int i = 0; i < count; i++)
                {
                    Vector2 p = glyph.vertices[start + i], q = glyph.vertices[start + (i + 1) % count];
                    a += p.x * q.y - q.x * p.y;
                }
                return Mathf.Abs(a) / 2;
            }
            var areas = glyph.contours.Select(c => Polygon(c[0], c[1])).OrderByDescending(a => a).ToArray();
            var triangles = 0f;
            for (int i = 0; i < glyph.triangles.Length; i += 3)
            {
                Vector2 a = glyph.vertices[glyph.triangles[i]], b = glyph.vertices[glyph.triangles[i + 1]], c = glyph.vertices[glyph.triangles[i + 2]];
                triangles += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (c.x - a.x) * (b.y - a.y)) / 2;
            }
            Assert.InRange(triangles, (areas[0] - areas[1]) * 0.9999f, (areas[0] - areas[1]) * 1.0001f);
            // A character the font lacks is reported, not drawn.
            Assert.False(font.SetGlyphMeshData('\uE000', 8, true, 0, WordArtGlyphType.None));
        }

        [Fact]
        public void ItemTextFactoryBuildsTheTextMeshFromItsJson()
        {
            StartTextModule();
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemText");
            var data = new ItemDataText { Text = "Hello\nWorld", LocalPosition = new Vector3(1, 2, 3) };
            var parent = new GameObject("Page");

            var item = (ItemText)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), parent);

            Assert.Same(parent.transform, item.Root.transform.parent);
            Assert.Equal(new Vector3(1, 2, 3), item.Root.transform.localPosition);
            var info = item.Root.GetComponent<TextObjectInfo>();
            // Two lines: the text is as tall as two lines of the font.
            Assert.Equal(2 * FlyingText.GetLineHeight("", Text3DSetting.FontSize, 1, false), info.realHeight, 2);
            var mesh = item.Root.GetComponent<MeshFilter>().mesh;
            Assert.True(mesh.vertexCount > 0);
            Assert.True(mesh.triangles.Max() < mesh.vertexCount);
            // The paragraphs made from the text are kept in the data for saving.
            Assert.Equal(new[] { "Hello\n", "World" },
                item.itemDataText.ParagraphInfo.Select(p => new string(p.charInfos.Select(c => c.charStr).ToArray())));
            Assert.NotNull(item.Root.GetComponent<BoxCollider>());

            Assert.Throws<ArgumentNullException>(() => factory.Create("", parent));
            Assert.Throws<ArgumentNullException>(() => factory.Create("{}", null));
        }

        [Fact]
        public void TextResourcesAreTheTexturesItsCharactersAreFilledWith()
        {
            StartTextModule();
            var resources = DependencyInjection.Container.ResolveKeyed<IResourceElement>("ItemText");
            var data = new ItemDataText { Text = "abc" };
            var textInfo = data.ToTextInfo();
            TextDataConversionUtility.AssembleParagraphs(ref textInfo);
            data.ParagraphInfo = textInfo.paragraphInfo;
            Assert.Null(resources.GetElementRes(data));

            var chars = data.ParagraphInfo[0].charInfos;
            foreach (var i in new[] { 0, 2 })
            {
                chars[i].richInfo.textFilling.fillingType = FillingType.Texture;
                chars[i].richInfo.textFilling.texture.path = "res/wood.png";
            }
            chars[1].richInfo.outlineFilling.fillingType = FillingType.Texture;
            chars[1].richInfo.outlineFilling.texture.path = "res/gold.png";
            Assert.Equal(new[] { "res/wood.png", "res/gold.png" }, resources.GetElementRes(data));

            Assert.Throws<ArgumentNullException>(() => resources.GetElementRes(null));
            Assert.Throws<ArgumentException>(() => resources.GetElementRes(new ItemDataHeadFoot()));
        }

        [Fact]
        public void HeadFootShowsTheTimeInTheFormatItWasGiven()
        {
            StartTextModule();
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemHeadFoot");
            var data = new ItemDataHeadFoot();
            data.textData.Text = "9:05";
            var headFoot = (ItemHeadFoot)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), new GameObject("Page"));
            Assert.Equal("9:05", headFoot.itemText.Text);

            var before = DateTime.Now;
            headFoot.ShowCurrentTime();
            var after = DateTime.Now;
            Assert.Equal(ItemDataHeadFoot.ItemTimeType.Hour_Miniute, headFoot.ItemDataHFoot.shwoType);
            Assert.Contains(headFoot.itemText.Text, new[] { before, after }.Select(t => t.Hour + ":" + t.Minute));
            Assert.NotNull(headFoot.Root.GetComponent<BoxCollider>());

            // The Chinese hour format names the half of the day the hour falls in.
            headFoot.ItemDataHFoot.inputTime = "下午3时5分";
            headFoot.ShowCurrentTime();
            var now = DateTime.Now;
            Assert.StartsWith(now.Hour < 12 ? "上午" : "下午", headFoot.itemText.Text);
            Assert.Contains((now.Hour + 11) % 12 + 1 + "时", headFoot.itemText.Text);

            headFoot.ShowPPTInitSetTime();
            Assert.Equal("下午3时5分", headFoot.itemText.Text);

            // Text that names no time shows the short date.
            headFoot.ItemDataHFoot.inputTime = "Footer";
            headFoot.ShowCurrentTime();
            Assert.Equal(ItemDataHeadFoot.ItemTimeType.Year_Month_Day_Simple, headFoot.ItemDataHFoot.shwoType);
            Assert.Equal(now.Year + "." + now.Month + "." + now.Day, headFoot.itemText.Text);
        }
    }
}
