using System;
using _3DPPT_IMAGE;
using PriviZo.PPTParse;

namespace SylaTec.LO
{
    public partial class WindowsSvgDrawer
    {
        // Paints the element's SVG outline in a box grown for its line caps (moved back for a
        // mirrored element) and fits the image item to that box.
        public void Draw(LOSlideItemData slideItem, ItemImageComp itemImage, Action<byte[]> callback)
        {
            MPointF sizeScale = MPointF.One;
            MPointF offset = new MPointF(0f, 0f);
            LineInfo lineInfo = (slideItem as LOSlideShapeData)?.LineInfo ?? (slideItem as LOSlideTextData)?.LineInfo;
            if (lineInfo != null && lineInfo.type == LineInfo.LineType.Single)
            {
                AdjustBoxSizeByLine(slideItem, lineInfo, ref sizeScale, ref offset);
            }
            MirrorInfo mirrorInfo = (slideItem as IGraphicInfo)?.MirrorInfo;
            if (mirrorInfo != null)
            {
                AdjustOffsetByFlip(slideItem, mirrorInfo, sizeScale, ref offset);
            }
            byte[] buffer = new SKItemShapeDrawer()
            {
                ItemData = slideItem,
                SKPaintFactory = new SKPaintFactory(),
                SizeScale = sizeScale,
                Offset = offset
            }.Draw();
            if (buffer != null && itemImage != null)
            {
                RehandleItemTransform(itemImage, offset.x, offset.y, sizeScale.x, sizeScale.y);
            }
            callback?.Invoke(buffer);
        }
    }
}
