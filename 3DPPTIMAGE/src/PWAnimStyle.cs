using System.Collections.Generic;

namespace _3DPPT_IMAGE
{
    // How a photo wall's pictures move. The grid (order1) shows only the wall's own cells, so it has no
    // pictures of its own in view.
    public class PWAnimStyle
    {
        public virtual List<PhotoWallImageItem> VisiblePhotoWallItem()
        {
            return null;
        }
    }
}
