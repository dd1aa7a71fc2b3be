using System;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using PriviZo.Form;
using PriviZo.Form.Drag;
using PriviZo.Tests.FlyingText3D;
using RenleNix.TomatoModule;
using Tomato.Modularity;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Form
{
    public class FormTests
    {
        // Three columns and two rows; "Name" heads the first column.
        private const string Table = @"{
            ""FormColumnCount"": 3, ""FormRowCount"": 2,
            ""ColumnWidthList"": [100, 120, 80], ""RowHeightList"": [32, 40], ""LimitHeightForStr"": [0, 0],
            ""VerticalContentDataList"": [
                { ""FormCellDataList"": [ { ""CellFillStr"": { ""Text"": { ""Text"": ""Name"" } } }, { ""CellFillStr"": { ""Text"": { ""Text"": ""Ada"" } } } ] },
                { ""FormCellDataList"": [ { ""CellFillStr"": { ""Text"": { ""Text"": ""Year"" } } }, { ""CellFillStr"": { ""Text"": { ""Text"": ""1815"" } } } ] },
                { ""FormCellDataList"": [ { }, { } ] } ] }";

        private static IElementFactory Factory
        {
            get { return DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemFormComp"); }
        }

        // The module of PriviZoFormPlugin/, started by the module loader, reads ThirdPlugins/Form/form.ab
        // into FormModule (PriviZoForm/).
        internal static ItemFormComp CreateTable(string json = Table)
        {
            TextTests.StartTextModule();
            EngineLoop.Reset();
            var catalog = new StaticModuleCatalog();
            catalog.Load();
            ModuleInfo info = catalog.Modules.Single(m => m.ModuleName == "RealFormPlugin");
            var builder = new ContainerBuilder();
            builder.RegisterType(Type.GetType(info.ModuleType, true));
            new StaticLoadModuleInitializer(builder.Build()).Initialize(info, null);
            var form = (ItemFormComp)Factory.Create(json, new GameObject("Page"));
            FormModule.Instance.CurrentSelectedItemForm = form;
            FormDisplayManager.Instance.CurrentSelect = form;
            return form;
        }

        private static string CellText(ItemFormComp form, int col, int row)
        {
            return form.VerticalContentList[col - 1].FormItemList[row - 1].itemFormCell.itemText.Text;
        }

        [Fact]
        public void FactoryBuildsTheTableFromItsData()
        {
            var form = CreateTable();

            Assert.Equal(3, form.VerticalContentList.Count);
            Assert.All(form.VerticalContentList, v => Assert.Equal(2, v.FormItemList.Count));
            Assert.Equal("Name", CellText(form, 1, 1));
            Assert.Equal("1815", CellText(form, 2, 2));
            Assert.Equal(new Vector2(300, 72), form.TableSize);
            var cell = form.VerticalContentList[1].FormItemList[1].CurrentTrans;
            Assert.Equal(new Vector2(100, -72), cell.anchoredPosition);
            Assert.Equal(new Vector2(120, 40), cell.sizeDelta);
            // The left and right borders and one line at each of the two inner column edges.
            var lines = form.PartingLineGrid.GetComponentsInChildren<MonPartingLine>();
            Assert.Equal(4, lines.Count(l => l.PartingLineType == PartingLineType.Column));
            Assert.True(FormConfig.TablePrefab != null);
        }

        [Fact]
        public void PictureFormIsBuiltFromItsSvgWithoutCells()
        {
            const string svg = "<svg xmlns='http://www.w3.org/2000/svg' width='40' height='20'>"
                + "<rect width='40' height='20' fill='#f00'/><rect x='5' y='5' width='10' height='10' fill='#00f'/></svg>";
            var json = "{ \"IsRealItem\": false, \"Width\": 200, \"Height\": 100, \"svgContent\": \"" + svg + "\" }";

            var form = CreateTable(json);

            Assert.Empty(form.VerticalContentList);
            var box = form.TransModel.GetComponent<BoxCollider>();
            Assert.Equal(new Vector3(200, 100, 0), box.size);
            var picture = (RectTransform)form.TransModel.Find("parent");
            // The shapes count at ten times their size, and the picture is scaled to fit 200x100.
            Assert.Equal(new Vector2(400, 200), picture.sizeDelta);
            Assert.Equal(0.5f, picture.localScale.x);
            Assert.Equal(new Vector3(-100, 50, 0), picture.anchoredPosition3D);
        }

        [Fact]
        public void PictureFormShowsItsJpegBitmap()
        {
            string jpeg;
            using (var bitmap = new System.Drawing.Bitmap(3, 2))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpeg = Convert.ToBase64String(stream.ToArray());
            }
            const string head = "<svg xmlns='http://www.w3.org/2000/svg' width='40' height='20'><rect width='40' height='20'/>";
            var json = "{ \"IsRealItem\": false, \"Width\": 200, \"Height\": 100, \"svgContent\": \"" + head
                + "<image width='3' height='2' href='data:image/jpeg;base64," + jpeg + "'/></svg>\" }";

            var form = CreateTable(json);

            var image = form.TransModel.Find("parent/Bitmap").GetComponent<UnityEngine.UI.RawImage>();
            Assert.Equal(3, image.texture.width);
            Assert.Equal(2, image.texture.height);
        }

        [Fact]
        public void FactoryRefusesAnEmptyBuildParameter()
        {
            TextTests.StartTextModule();
            Assert.Throws<ArgumentNullException>(() => Factory.Create("", new GameObject("Page")));
            Assert.Throws<ArgumentNullException>(() => Factory.Create(Table, null));
        }
    }
}
