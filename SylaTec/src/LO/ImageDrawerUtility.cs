using System;
using System.Drawing.Drawing2D;
using NSVGImporter.Data;
using PriviZo.PPTParse;

namespace SylaTec.LO
{
    public static class ImageDrawerUtility
    {
        /// <summary>
        /// The fill picture of an element's fill, at the element's rendered size: its hatch, or
        /// for a plain colour that colour all over (on backColor when the fill has none).
        /// </summary>
        public static HatchImageData ConvertFillInfo(FillInfo fillInfo, SlideRect rect, ColorInfo backColor)
        {
            HatchImageData imageData = new HatchImageData();
            imageData.width = (int)Math.Ceiling(rect.width * UnitConverter.ImageDpiRatio);
            imageData.height = (int)Math.Ceiling(rect.height * UnitConverter.ImageDpiRatio);
            if (fillInfo.type == FillType.HatchStyle)
            {
                imageData.style = fillInfo.hatchStyle;
                imageData.foreColor = fillInfo.foreColorInfo;
                imageData.backColor = fillInfo.backColorInfo;
            }
            else
            {
                // Any style with both colours alike paints the colour all over.
                imageData.style = HatchStyle.Horizontal;
                imageData.foreColor = fillInfo.colorInfo ?? backColor;
                imageData.backColor = fillInfo.colorInfo ?? backColor;
            }
            return imageData;
        }
    }
}
