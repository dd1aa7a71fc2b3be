using System;

namespace _3DPPT_IMAGE
{
    public class PhotoWallEventArgs : EventArgs
    {
        public PhotoWallComp PhotoWall { get; set; }
    }
}
