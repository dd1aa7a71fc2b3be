/*
 * Holds a shape's outline settings and writes them onto every element gathered from its SVG asset:
 * stroke width, color, dash array and opacity. OnUpdate does nothing unless the asset is an
 * SVGAssetNew and LineData is set. Width is scaled by 1.333, so 3 becomes 3.999, and line type
 * None gives width 0; during a drag the opacity is 0.4 instead of the stored value.
 */
using System.Collections.Generic;
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Data;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;

namespace PriviZo.ItemCut
{
    public class LineStyleProperty : ILineStyleProperty
    {
        public bool IsLineType { get; set; } //为了解决拖拽时候等设置lineOpacity的时候判断与svgasset中父级是否类型相同

        public LineData LineData { get; set; }
        public ISvg SvgAsset { get; set; }
        
        /// <summary>
        /// Stroke opacity used while Shape2DManager reports a drag.
        /// </summary>
        private float dragOpacity = 0.4f;

        public LineStyleProperty(ISvg svgAsset)
        {
            SvgAsset = svgAsset;
            LineData = new LineData();
        }

        public LineStyleProperty(ISvg svgAsset, LineData data)
        {
            SvgAsset = svgAsset;
            LineData = data;
        }
        
        public void OnUpdate()
        {
            var svgasset = SvgAsset as SVGAssetNew;
            List<ISVGElement> paintable = new List<ISVGElement>();
            if (svgasset != null)
            { 
                if (svgasset.Document !=null && svgasset.Document.rootElement != null && svgasset.Document.rootElement.elementList!=null)
                {
                    // Elements are gathered recursively from the root element list only when the
                    // document and the list exist; otherwise the loop below has nothing to change.
                    svgasset.RecursionFindElement(ref paintable, svgasset.Document.rootElement.elementList);
                }

                if (LineData != null)
                {
                    //settlineWidth

                    var _lineWidth = LineData.PropertyLineType == PropertyLineType.None ? 0 : LineData.Width * 1.333f;
                    //设置透明度
                    //拖拽状态下有透明度变化
                    float strokeOpacity = Shape2DManager.Instance.IsDrag ? dragOpacity : LineData.Opacity;
                    foreach (ISVGElement p in paintable)
                    {
                        (p as SVGGraphicsElement).paintable.strokeWidth = _lineWidth;
                        (p as SVGGraphicsElement).paintable.strokeColor = LineData.Color;

                        (p as SVGGraphicsElement).paintable.dashArray = LineData.DashedArray;
                        (p as SVGGraphicsElement).paintable.strokeOpacity = strokeOpacity;
                    }
                } 
            }
        }

        /// <summary>
        /// Shares the asset and clones LineData; with no LineData the result is null rather than a
        /// copy.
        /// </summary>
        public ILineStyleProperty Clone()
        {
            if (this.LineData != null)
            {
                return new LineStyleProperty(this.SvgAsset, this.LineData.Clone());
            }

            return null;
        }
    }
}
