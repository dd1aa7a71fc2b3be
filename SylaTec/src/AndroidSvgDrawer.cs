/*
 * Renders one slide item to image bytes: it wraps the item in a new SKItemShapeDrawer with a new
 * SKPaintFactory and hands the drawer's output to the caller's callback.
 */
using System;
using HighlightingSystem;
using PriviZo.PPTParse;
using SylaTec.LO;
using _3DPPT_IMAGE;

namespace SylaTec
{
	public class AndroidSvgDrawer : ISvgDrawer
    {
		public string BackgroundStyleImagePath { get; set; }
		public int PageIndex { get; set; }

		public void Draw(LOSlideItemData slideItem, ItemImageComp itemImage, Action<byte[]> callback)
        {
			ISKItemDrawer itemDrawer = new SKItemShapeDrawer()
            {
                ItemData = (SlideItemData)slideItem,
                SKPaintFactory = new SKPaintFactory()
            };
			// Drawing runs only when a callback is given, so a null callback produces no rendering
			// at all.
			if (callback != null)
            {
			    callback(itemDrawer.Draw());
            }
        }
	}
}
