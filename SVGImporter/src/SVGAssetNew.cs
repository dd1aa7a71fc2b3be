using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using SVGImporter.Document;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;

namespace SVGImporter
{
    /// <summary>
    /// Loads SVG text at run time into an editable document and rebuilds its asset after edits.
    /// </summary>
    public class SVGAssetNew : ISvg
    {
        private bool _keepOriginalSize;

        public SVGDocument Document { get; private set; }

        public SVGAsset SvgAsset { get; private set; }

        public SVGComponent SvgComponent { get; set; }

        /// <summary>
        /// The SVG text the shape was loaded from, kept for saving and undo.
        /// </summary>
        public string SvgFile { get; set; }

        /// <summary>
        /// Scale the asset is built at, unless the load asked to keep the original size.
        /// </summary>
        public Vector2 Defaultscare { get; set; } = Vector2.one;

        /// <summary>
        /// Parses svgContent. keepOriginalSize builds the asset at scale 1 whatever Defaultscare is;
        /// update builds the asset at once, and onLoaded is called when the load is done.
        /// </summary>
        public void RuntimeLoad(string svgContent, bool keepOriginalSize = false, Action<SVGAssetNew> onLoaded = null, bool update = true)
        {
            _keepOriginalSize = keepOriginalSize;
            Document = new SVGDocument(svgContent);
            if (update)
            {
                OnUpdate(true);
            }
            if (onLoaded != null)
            {
                onLoaded(this);
            }
        }

        /// <summary>
        /// Rebuilds the asset from the document as edited; refreshComponent hands it to the component too.
        /// </summary>
        public void OnUpdate(bool refreshComponent)
        {
            if (Document == null)
            {
                return;
            }
            SvgAsset = SVGAsset.Create(Document, _keepOriginalSize ? Vector2.one : Defaultscare);
            if (refreshComponent && SvgComponent != null)
            {
                SvgComponent.VectorGraphics = SvgAsset;
            }
        }

        /// <summary>
        /// Adds every shape element below elements to result, going down through the groups.
        /// </summary>
        public void RecursionFindElement(ref List<ISVGElement> result, List<ISVGElement> elements)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                SVGElement group = elements[i] as SVGElement;
                if (group != null)
                {
                    RecursionFindElement(ref result, group.elementList);
                }
                else if (elements[i] != null)
                {
                    result.Add(elements[i]);
                }
            }
        }

        /// <summary>
        /// Splits a picture SVG into one vector container (its shapes as one asset) and one bitmap
        /// container per embedded data-URI image. overrideShader has no effect, as nothing is drawn.
        /// </summary>
        public List<SVGAssetContainer> CreateAsset(string svgContent, bool overrideShader = false)
        {
            List<SVGAssetContainer> containers = new List<SVGAssetContainer>();
            if (string.IsNullOrEmpty(svgContent))
            {
                return containers;
            }
            RuntimeLoad(svgContent);
            List<ISVGElement> shapes = new List<ISVGElement>();
            RecursionFindElement(ref shapes, Document.rootElement.elementList);
            if (shapes.Count > 0)
            {
                containers.Add(new SVGAssetContainer { isSVG = true, svgAssetList = new List<SVGAsset> { SvgAsset } });
            }
            foreach (Svg.SvgImage image in Svg.SvgDocument.FromSvg<Svg.SvgDocument>(svgContent).Descendants().OfType<Svg.SvgImage>())
            {
                if (image.Href == null || !image.Href.StartsWith("data:image/", StringComparison.Ordinal))
                {
                    continue;
                }
                containers.Add(new SVGAssetContainer { isSVG = false, bitmapData = ToBitmapData(image) });
            }
            return containers;
        }

        private static BitmapData ToBitmapData(Svg.SvgImage image)
        {
            Matrix matrix = new Matrix();
            for (Svg.SvgElement e = image; e != null && !(e is Svg.SvgDocument); e = e.Parent)
            {
                if (e.Transforms != null && e.Transforms.Count > 0)
                {
                    matrix.Multiply(e.Transforms.GetMatrix(), MatrixOrder.Append);
                }
            }
            float[] m = matrix.Elements;
            SVGMatrix svgMatrix = new SVGMatrix(m[0], m[1], m[2], m[3], m[4], m[5]);
            // The image's own x and y, in the parent's units, are taken off the matrix position.
            return new BitmapData
            {
                matrix = svgMatrix,
                drawOffset = new Vector2(-svgMatrix.scale.x * image.X.Value, -svgMatrix.scale.y * image.Y.Value),
                base64String = image.Href
            };
        }
    }
}
