/*
 * Holds a shape's fill settings and writes them onto the vector elements of its SVG asset.
 * OnUpdate switches on FillType: None writes zero fill opacity, Color writes the set opacity, both
 * write FillData.SvgColor, and other fill types leave the elements as they are. While a drag is in
 * progress the Color case uses 0.4 instead of the stored opacity.
 */
using System.Collections.Generic;
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ItemCut
{
    public class FillProperty : IFillProperty
    {
        //从svgAsset中得到数据
        public ISvg SvgAsset { get; set; }

        //设置数据
        public FillData FillData { get; set; }

        /// <summary>
        /// Fill opacity used for Color fills while Shape2DManager reports a drag.
        /// </summary>
        private float dragOpacity = 0.4f;

        public FillProperty(ISvg svgAsset)
        {
            SvgAsset = svgAsset;
            FillData = new FillData();
        }

        public FillProperty(ISvg svgAsset, FillData data)
        {
            SvgAsset = svgAsset;
            FillData = data;
        }

        public void OnUpdate()
        {
            switch (FillData.FillType)
            {
                case NSVGImporter.Data.FillType.None:
                    SetPureColor(true);
                    break;
                case NSVGImporter.Data.FillType.Color:
                    SetPureColor(false);
                    break;
                default:
                    break;
            }
        }

        public IFillProperty Clone()
        {
            // Shares the asset but clones FillData, so edits to the copy's data leave this
            // instance alone.
            return new FillProperty(this.SvgAsset, this.FillData.Clone());
        }

        private void SetPureColor(bool isnonecolor)
        {
            // Does nothing unless the asset is an SVGAssetNew; elements are gathered recursively
            // from the root list, and each one is cast to SVGGraphicsElement before its paint is
            // set.
            var svgasset = SvgAsset as SVGAssetNew;
            List<ISVGElement> paintable = new List<ISVGElement>();
            if (svgasset != null)
            { 
                if (svgasset.Document !=null && svgasset.Document.rootElement != null 
                    && svgasset.Document.rootElement.elementList!=null)
                {
                    svgasset.RecursionFindElement(ref paintable, svgasset.Document.rootElement.elementList);
                }
          
                //拖拽状态下有透明度变化
                float fillOpacity = Shape2DManager.Instance.IsDrag ? dragOpacity : FillData.Opacity;
                foreach (ISVGElement p in paintable)
                {
                    (p as SVGGraphicsElement).paintable.fillOpacity = isnonecolor ? 0f : fillOpacity;
                    (p as SVGGraphicsElement).paintable.fillColor = FillData.SvgColor;
                } 
            }
        }
    }
}
