/*
 * Enlarges and shifts an item's box so that line strokes and arrowheads fit when it is drawn as
 * SVG. AdjustBoxSizeByLine grows the scale and moves the offset for caps or stroke width,
 * AdjustOffsetByFlip mirrors that offset for flipped axes, and RehandleItemTransform applies a
 * scale and offset to the item's position and size. Scale and offset are passed by ref, so
 * adjustments add onto the values the caller passes in.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTParse;
using System;

namespace SylaTec.LO
{
    public partial class WindowsSvgDrawer : ISvgDrawer
    {
        public string BackgroundStyleImagePath { get; set; }
        public int PageIndex { get; set; }

        /// <summary>
        /// The base size multiplies by the incoming scale, so repeated calls compound. Caps take
        /// priority over the line-item and stroke cases; with no caps, a non-line item whose
        /// LineType is Null keeps its scale and offset unchanged.
        /// </summary>
        private void AdjustBoxSizeByLine(LOSlideItemData slideItem, LineInfo lineInfo, ref MPointF sizeScale, ref MPointF offset)
        {
            float baseSizeX = slideItem.rect.width * sizeScale.x;
            float baseSizeY = slideItem.rect.height * sizeScale.y;

            float addSizeX = 0; float addSizeY = 0;
            if(lineInfo.startCap.IsValid || lineInfo.endCap.IsValid)
            {
                float otherCapSizeX = 0f; float otherCapSizeY = 0f;
                var startCap = lineInfo.startCap;
                var endCap = lineInfo.endCap;
                float startCapWidth = startCap.width;
                if(startCap.IsValid)
                {
                    if (startCap.type.StartsWith("msArrowStealthEnd"))
                    {
                        startCapWidth *= 1.5f;
                    }
                    // Each valid cap adds 1.414 times its width to the box; the offset here, 0.707
                    // times that, comes to about one cap width.
                    otherCapSizeX += 1.414f*startCapWidth;
                    otherCapSizeY += 1.414f * startCapWidth;
                    offset.x += -0.707f * otherCapSizeX;
                    offset.y += -0.707f * otherCapSizeY;
                }
                if(endCap.IsValid)
                {
                    float endCapWidth = endCap.width;
                    if (endCap.type.StartsWith("msArrowStealthEnd"))
                    {
                        endCapWidth *= 1.5f;
                    }
                    otherCapSizeX += 1.414f * endCapWidth;
                    otherCapSizeY += 1.414f * endCapWidth;
                    // A lone cap is counted twice: with only an end cap of width 10, the box grows
                    // by 28.28 and the offset moves by -14.14.
                    if (!startCap.IsValid)
                    {
                        otherCapSizeX += 1.414f * endCapWidth;
                        otherCapSizeY += 1.414f * endCapWidth;
                        offset.x += -1.414f * endCapWidth;
                        offset.y += -1.414f * endCapWidth;
                    }
                }
                else
                {
                    // Reached only when just the start cap is valid: it too is counted twice, and
                    // the offset totals about -2.414 times its width.
                    otherCapSizeX += 1.414f * startCapWidth;
                    otherCapSizeY += 1.414f * startCapWidth;
                    offset.x += -1.414f * startCapWidth;
                    offset.y += -1.414f * startCapWidth;
                }
                addSizeX = baseSizeX + otherCapSizeX;
                addSizeY = baseSizeY + otherCapSizeY;
                // A zero rect dimension divides by 1 instead. E.g. width 100 with scale 1 and the
                // 28.28 growth above gives a scale of 1.2828.
                sizeScale.x = addSizeX / (slideItem.rect.width == 0? 1f: slideItem.rect.width);
                sizeScale.y = addSizeY / (slideItem.rect.height == 0 ? 1f : slideItem.rect.height);             
            }
            else if(slideItem is LOSlideLineData)
            {
                float otherCapSizeX = 0f; float otherCapSizeY = 0f;
                float lineWidth = lineInfo.width;
                // A plain line grows by 1.414 times its width, centred by an offset of half that.
                otherCapSizeX += 1.414f * lineWidth;
                otherCapSizeY += 1.414f * lineWidth;
                offset.x += -0.707f * lineWidth;
                offset.y += -0.707f * lineWidth;
                addSizeX = baseSizeX + otherCapSizeX;
                addSizeY = baseSizeY + otherCapSizeY;                
                sizeScale.x = addSizeX / (slideItem.rect.width == 0 ? 1f : slideItem.rect.width);
                sizeScale.y = addSizeY / (slideItem.rect.height == 0 ? 1f : slideItem.rect.height);
            }
            else if(lineInfo.type != LineInfo.LineType.Null)
            {
                float lineWidth = lineInfo.width;
                offset.x += -0.5f * lineWidth;
                offset.y += -0.5f * lineWidth;
                addSizeX = baseSizeX + lineWidth;
                addSizeY = baseSizeY + lineWidth;
                sizeScale.x = addSizeX / (slideItem.rect.width == 0 ? 1f : slideItem.rect.width);
                sizeScale.y = addSizeY / (slideItem.rect.height == 0 ? 1f : slideItem.rect.height);
            }
        }
        /// <summary>
        /// For a mirrored axis, the offset becomes minus the growth not taken up by the current
        /// offset: width 100, scale 1.2828 and offset -24.14 give -(28.28 - 24.14) = -4.14.
        /// </summary>
        private void AdjustOffsetByFlip(LOSlideItemData slideItem, MirrorInfo mirrorInfo, MPointF scale, ref MPointF offset)
        {
            if(mirrorInfo.horizontal)
            {
                offset.x = -(slideItem.rect.width * (scale.x - 1) + offset.x);
            }
            if(mirrorInfo.vertical)
            {
                offset.y = -(slideItem.rect.height * (scale.y - 1) + offset.y);
            }
        }
        /// <summary>
        /// The position shift uses Width and Height before they are scaled. The local shift of half
        /// the growth minus the offset is rotated by the z rotation, with the y term subtracted in
        /// the y row. At rotation 0, width 100, scaleX 1.2828 and offsetX -14.14 move x by 28.28.
        /// Sizes below 1 are clamped to 1.
        /// </summary>
        private void RehandleItemTransform(BaseInstance item, float offsetX, float offsetY, float scaleX, float scaleY)
        {
            var newPos = item.Data.LocalPosition;
            newPos.x += ((scaleX - 1f) * 0.5f * item.Data.Width - offsetX) * UnityEngine.Mathf.Cos(UnityEngine.Mathf.Deg2Rad * item.Data.LocalRotation.z)
                + ((scaleY - 1f) * 0.5f * item.Data.Height - offsetY) * UnityEngine.Mathf.Sin(UnityEngine.Mathf.Deg2Rad * item.Data.LocalRotation.z);
            newPos.y += ((scaleX - 1f) * 0.5f * item.Data.Width - offsetX) * UnityEngine.Mathf.Sin(UnityEngine.Mathf.Deg2Rad * item.Data.LocalRotation.z)
                - ((scaleY - 1f) * 0.5f * item.Data.Height - offsetY) * UnityEngine.Mathf.Cos(UnityEngine.Mathf.Deg2Rad * item.Data.LocalRotation.z);
            item.Data.LocalPosition = newPos;
            item.Data.Width *= scaleX;
            item.Data.Width = item.Data.Width < 1f ? 1f : item.Data.Width;
            item.Data.Height *= scaleY;
            item.Data.Height = item.Data.Height < 1f ? 1f : item.Data.Height;
        }     
    }
}
