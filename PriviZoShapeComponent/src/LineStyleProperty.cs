/*
 * Writes a shape's line style into every element of its SVG asset. OnUpdate collects the elements
 * under the document root. When LineData is set, it assigns stroke width, colour, dash array and
 * opacity to each element. Opacity drops to dragOpacity while Shape2DManager reports a drag.
 * IsLineType is only stored here.
 */
using SVGImporter.Data;
using SVGImporter.Utils;
using SVGImporter.Rendering;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

namespace PriviZo.ShapeComponent
{
    public class LineStyleProperty : ILineStyleProperty
    {
        /// <summary>
        /// Stroke opacity used while dragging, replacing LineData.Opacity.
        /// </summary>
        private float dragOpacity = 0.4f;

        public LineStyleProperty(ISvg svgAsset)
        {
            this.SvgAsset = svgAsset;
            this.LineData = new LineData();
        }

        public LineStyleProperty(ISvg svgAsset, LineData data)
        {
            this.SvgAsset = svgAsset;
            this.LineData = data;
        }

        public bool IsLineType
        {
            get;
            set;
        }

        public LineData LineData
        {
            get;
            set;
        }

        public ISvg SvgAsset
        {
            get;
            set;
        }

        public void OnUpdate()
        {
            SVGAssetNew svgasset = SvgAsset as SVGAssetNew;
            List<ISVGElement> lstsvgEle = new List<ISVGElement>();
            if (svgasset != null)
            {
                if (svgasset.Document != null && svgasset.Document.rootElement != null && svgasset.Document.rootElement.elementList != null)
                {
                    svgasset.RecursionFindElement(ref lstsvgEle, svgasset.Document.rootElement.elementList);
                }
                if (LineData != null)
                {
                    // noLine gives width 0; otherwise width is scaled by 1.333, so a Width of 3
                    // becomes about 4.0.
                    float lineWidth = LineData.PropertyLineType == PropertyLineType.noLine
                        ? 0 : LineData.Width * 1.333f;
                    float curOpacity = Shape2DManager.Instance.IsDrag ? dragOpacity : LineData.Opacity;
                    foreach (var item in lstsvgEle)
                    {
                        item.paintable.strokeWidth = lineWidth;
                        item.paintable.strokeColor = LineData.Color;
                        item.paintable.dashArray = LineData.DashedArray;
                        item.paintable.strokeOpacity = curOpacity;
                    }
                }
            }
        }

        public ILineStyleProperty Clone()
        {
            if (LineData != null)
            {
                return new LineStyleProperty(SvgAsset, LineData.Clone());
            }
            // Without LineData no clone is made and callers receive null.
            return null;

        }
    }

}
