using System;
using EltaTix;
using EltaTix.UI.PhotoWall;
using _3DPPT_IMAGE;

namespace PhotoWallAnimStyle
{
    // Shared by the photo wall animations: they raise UpdateRender when a frame of the wall has been drawn,
    // so the host can refresh the page's thumbnail.
    public static class PWAnimCommon
    {
        public static EventHandler<PhotoWallEventArgs> UpdateRender;
    }
}
