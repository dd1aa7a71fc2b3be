using NSVGImporter.Data;
using PriviZo.ShapeComponent;
using SVGImporter;
using SVGImporter.Data;
using UnityEngine;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// Builds the crop shapes: the SVG shapes ShapeInfo describes, as CutItemShape2D under the
    /// picture they cut.
    /// </summary>
    public class Shape2DManager
    {
        private static Shape2DManager _instance;
        private readonly Shape2DFactory _factory = new Shape2DFactory();

        public static Shape2DManager Instance
        {
            get { return _instance ?? (_instance = new Shape2DManager()); }
        }

        /// <summary>
        /// Set while a crop shape is inserted; the shape then takes its size from CurrentVector2.
        /// </summary>
        public bool IsInsert { get; set; }

        /// <summary>
        /// Set while a crop shape is dragged; fill and outline are then drawn see-through.
        /// </summary>
        public bool IsDrag { get; set; }

        public bool SupportFillTexture = true;

        /// <summary>
        /// Creates the shape under parent, named "Shape2D=" and the cut item's id.
        /// </summary>
        public CutItemShape2D InsertShapeForCut(PriviZo.ShapeComponent.Shape shape, Transform parent, string itemId)
        {
            var idata = new ItemDataShape2D
            {
                CurrentShape = shape.ShapeType,
                CurrentGroup = shape.GroupType,
                SvgDoc = shape.SvgContent
            };
            var item = new CutItemShape2D(idata);
            item.Create(parent == null ? null : parent.gameObject);
            item.Root.name = "Shape2D=" + itemId;
            return item;
        }

        /// <summary>
        /// Builds the shape's type, property and SVG from its data: its stored SVG, else its shape's
        /// own, with its stored line and fill, else the defaults.
        /// </summary>
        public void CreatInstanceForParse(CutItemShape2D item)
        {
            var idata = item.ItemDataShape2D;
            string svg = string.IsNullOrEmpty(idata.SvgDoc) ? ShapeInfo.Instance.GetShapeSVGData(idata.CurrentShape) : idata.SvgDoc;
            var assets = new SVGAssetNew();
            assets.RuntimeLoad(svg, idata.CurrentGroup == ShapeTypeGroup.Line);
            assets.SvgFile = svg;
            var ppt = new Shape2DProperty(new FillProperty(assets, idata.FillData ?? new FillData()),
                new LineStyleProperty(assets, idata.LineData ?? new LineData()), false);
            item.CurrentType = _factory.FactoryGetInstance(idata.CurrentShape, idata.CurrentGroup);
            item.CurrentType.Property = ppt;
            item.CurrentType.SvgAssets = assets;
        }
    }
}
