using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Data of a photo wall: its images' resource ids and the local paths they resolve to, in the
    /// same order.
    /// </summary>
    public class ItemDataPhotoWall : BaseData
    {
        public List<string> ResFiles { get; set; }

        public List<string> ImgPathList { get; set; }
    }
}
