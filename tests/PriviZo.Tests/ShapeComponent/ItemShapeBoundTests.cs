using PriviZo.ShapeComponent;
using SVGImporter;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.ShapeComponent
{
    public class ItemShapeBoundTests
    {
        [Fact]
        public void ReCalculateBoundFitsTheColliderToTheShapeOfTheSvg()
        {
            EngineLoop.Reset();
            var root = new GameObject("Shape2D");
            var collider = root.AddComponent<BoxCollider>();
            var image = root.AddComponent<SVGImage>();
            var bound = root.AddComponent<ItemShapeBound>();
            var svg = new SVGAssetNew();
            svg.RuntimeLoad("<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 100 100'>" +
                "<rect x='10' y='20' width='50' height='30' fill='#336699'/></svg>");
            image.vectorGraphics = svg.SvgAsset;

            bound.ReCalculateBound();

            // SVG y runs down, the engine's up: the rect's 20..50 becomes -20..-50.
            Assert.Equal(new Vector3(35f, -35f, 0f), collider.center);
            Assert.Equal(new Vector3(50f, 30f, 0f), collider.size);
        }
    }
}
