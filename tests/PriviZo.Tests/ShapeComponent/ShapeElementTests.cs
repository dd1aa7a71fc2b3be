using System;
using System.Linq;
using System.Collections.Generic;
using Autofac;
using CalsaVoCommon;
using NSVGImporter.Data;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ShapeComponent;
using SVGImporter;
using SVGImporter.Data;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.ShapeComponent
{
    // The 2D shape element as the editor makes it: the module of PriviZoShapeComponentPlugin/
    // started by the module loader with a "Canvas" in the scene, its factory by the key
    // "ItemShape2D" from the container, the shapes' data and SVGs from the shipped Resources/Shape.
    public class ShapeElementTests : IDisposable
    {
        private readonly GameObject canvas;

        public ShapeElementTests()
        {
            EngineLoop.Reset();
            canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            ShapeSession.Restart();
            ShapeSession.LoadModule();
        }

        public void Dispose()
        {
            ShapeSession.Restart();
        }

        private static IElementFactory Factory
        {
            get { return DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemShape2D"); }
        }

        private static string Build(ShapeBasicType type, ShapeTypeGroup group, string fill, float lineWidth, DashedLineType dash)
        {
            var data = new ItemDataShape2D
            {
                CurrentShape = type, CurrentGroup = group, Width = 200, Height = 100,
                FillData = new FillData { SvgColor = new SVGColor(fill), FillType = FillType.Solid, Opacity = 0.5f },
                LineData = new LineData { Width = lineWidth, DashedType = dash, DashedArray = DashedLineData.GetDashedArray(dash) },
            };
            return DataConvertUtility.ConvertInstanceToJsonString(data);
        }

        private static List<ISVGElement> Elements(ItemShape2D item)
        {
            var assets = (SVGAssetNew)item.CurrentType.SvgAssets;
            var result = new List<ISVGElement>();
            assets.RecursionFindElement(ref result, assets.Document.rootElement.elementList);
            return result;
        }

        [Fact]
        public void ShapesTakeTheirFillOutlineAndDashesFromTheirDataAndSvg()
        {
            var page = new GameObject("page");

            var rect = (ItemShape2D)Factory.Create(Build(ShapeBasicType.rectangle, ShapeTypeGroup.Rectangle, "#FF0000", 3, DashedLineType.dash), page);
            var oval = (ItemShape2D)Factory.Create(Build(ShapeBasicType.ellipse, ShapeTypeGroup.Ellipse, "#00FF00", 1, DashedLineType.Solid), page);

            Assert.Equal(2, page.transform.childCount);
            Assert.IsType<SimilarRectBaseShapeItem>(rect.CurrentType);
            var r = Elements(rect).Single();
            Assert.Equal(Color.red, r.paintable.fillColor.Value.color);
            Assert.Equal(0.5f, r.paintable.fillOpacity);
            Assert.Equal(3 * 1.333f, r.paintable.strokeWidth, 3);
            Assert.Equal(new[] { 4f, 2f }, r.paintable.dashArray);
            Assert.Equal(new Vector2(200, 100), rect.Root.GetComponent<RectTransform>().sizeDelta);
            Assert.Same(((SVGAssetNew)rect.CurrentType.SvgAssets).SvgAsset, rect.Root.GetComponent<SVGComponent>().VectorGraphics);
            var o = Elements(oval).Single();
            Assert.Equal(Color.green, o.paintable.fillColor.Value.color);
            Assert.Empty(o.paintable.dashArray);
            Assert.Same(oval, ShapeModule.Instance.GetShape(oval.Root));

            var data = Build(ShapeBasicType.arrow, ShapeTypeGroup.Line, "#000000", 2, DashedLineType.Solid)
                .Replace("\"ArrowType\":0", "\"ArrowType\":" + (int)ArrowType.BottomArrow)
                .Replace("\"_arrowTypeOfFront\":0", "\"_arrowTypeOfFront\":" + (int)ShapeArrowType.FRONT_NULL)
                .Replace("\"_arrowTypeOfBack\":0", "\"_arrowTypeOfBack\":" + (int)ShapeArrowType.BACK_ARROW);
            var arrow = (ItemShape2D)Factory.Create(data, page);
            var line = Assert.IsType<ArrowsLineBaseItem>(arrow.CurrentType);
            Assert.Null(arrow.CurrentType.Property.FillProperty);
            Assert.Same(arrow.Root.transform, line.LineObj.transform.parent);
            Assert.True(line.LineObj.transform.Find("bottomArrow").gameObject.activeSelf);
            Assert.False(line.LineObj.transform.Find("topArrow").gameObject.activeSelf);
        }

        [Fact]
        public void AnEmptyBuildStringOrNoParentIsRefused()
        {
            string data = Build(ShapeBasicType.rectangle, ShapeTypeGroup.Rectangle, "#FF0000", 1, DashedLineType.Solid);

            Assert.Throws<ArgumentNullException>(() => Factory.Create("", new GameObject("page")));
            Assert.Throws<ArgumentNullException>(() => Factory.Create(data, null));
        }

        [Fact]
        public void WithNoCanvasTheModuleRefusesToStartAndShapesStillComeUnderTheirPage()
        {
            UnityEngine.Object.DestroyImmediate(canvas);
            ShapeSession.Restart();
            var errors = new List<string>();
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
            Application.logMessageReceived += log;
            try
            {
                ShapeSession.LoadModule();
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
            var page = new GameObject("page");
            var rect = Factory.Create(Build(ShapeBasicType.rectangle, ShapeTypeGroup.Rectangle, "#FF0000", 1, DashedLineType.Solid), page);

            Assert.Equal(new[] { "MainCanvas is null, Shape Module Initlize fail" }, errors);
            Assert.Null(ShapeModule.Instance.MainCanvas);
            Assert.Same(page.transform, rect.Root.transform.parent);
        }
    }
}
