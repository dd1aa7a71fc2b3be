/*
 * Applies a shape's fill settings to the elements of its SVG asset. OnUpdate picks an action from
 * FillData.FillType; only None and PureColor change anything, and both go through SetPureColor,
 * which gathers every element under the document root and writes its fill opacity and colour.
 * While Shape2DManager reports a drag, opacity is held at dragOpacity. Clone pairs the same asset
 * with a cloned FillData.
 */
using NSVGImporter.Data;
using SVGImporter.Utils;
using SVGImporter.Rendering;
using System.Collections.Generic;
using UnityEngine;
using SVGImporter;

namespace PriviZo.ShapeComponent
{
    public class FillProperty : IFillProperty
    {
        public ISvg SvgAsset
        {
            get;
            set;
        }

        public FillData FillData
        {
            get;
            set;
        }

        /// <summary>
        /// Fill opacity written to every element while a drag is in progress, in place of
        /// FillData.Opacity.
        /// </summary>
        private float dragOpacity = 0.4f;


        public FillProperty(ISvg svgAsset)
        {
            this.SvgAsset = svgAsset;
            this.FillData = new FillData();
        }

        public FillProperty(ISvg svgAsset, FillData data)
        {
            this.SvgAsset = svgAsset;
            this.FillData = data;
        }

        public void OnUpdate()
        {
            // Gradient, Backgroud and AddImage do nothing, so switching to them leaves whatever
            // fill was last written.
            switch (FillData.FillType)
            {
                case FillType.None:
                    SetPureColor(true);
                    break;
                case FillType.PureColor:
                    SetPureColor(false);
                    break;
                case FillType.Gradient:
                case FillType.Backgroud:
                case FillType.AddImage:
                    break;
                default:
                    break;
            }
        }

        public IFillProperty Clone()
        {
            return new FillProperty(this.SvgAsset, this.FillData.Clone());
        }


        /// <summary>
        /// 设置简单颜色 和 渐变的方式
        /// </summary>
        private void SetPureColor(bool isnonecolor)
        {
            SVGAssetNew svgasset = SvgAsset as SVGAssetNew;
            List<ISVGElement> lstsvgEle = new List<ISVGElement>();
            if (svgasset != null)
            {
                // If the document or its element list is missing, the list stays empty and the
                // loop below changes nothing.
                if (svgasset.Document != null && svgasset.Document.rootElement != null && svgasset.Document.rootElement.elementList != null)
                {
                    svgasset.RecursionFindElement(ref lstsvgEle, svgasset.Document.rootElement.elementList);

                }
                //拖拽透明为0.4
                float curOpacity = Shape2DManager.Instance.IsDrag ? dragOpacity : FillData.Opacity;
                foreach (var item in lstsvgEle)
                {
                    // None writes opacity 0 and still copies the colour; PureColor writes
                    // curOpacity, for example 0.4 during a drag.
                    item.paintable.fillOpacity =
                       isnonecolor ? 0 : curOpacity;
                    item.paintable.fillColor = FillData.SvgColor;
                }
            }
        }
    }
}
