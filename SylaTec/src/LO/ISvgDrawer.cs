/*
 * Draws a slide item for an image component, handing the resulting bytes to a callback.
 */
using System;

namespace SylaTec.LO
{
    public interface ISvgDrawer
    {
        int PageIndex { get; set; }
        string BackgroundStyleImagePath { get; set; }
        void Draw(PriviZo.PPTParse.LOSlideItemData slideItem, _3DPPT_IMAGE.ItemImageComp itemImage, Action<byte[]> callback);
    }
}
