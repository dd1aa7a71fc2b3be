using System.Collections.Generic;
using UnityEngine;
using PriviZo.DataProvider.BaseData;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Data of a photo wall: its images' resource ids and the local paths they resolve to, in the
    /// same order.
    /// </summary>
    public class ItemDataPhotoWall : BaseData, IItemDataPhotoWall
    {
        public List<string> ResFiles { get; set; } = new List<string>();

        public List<string> ImgPathList { get; set; }

        public PhotoWallShowType ShowType { get; set; }

        public PhotoWallPlayMode PlayMode { get; set; }

        public ItemImageShowType ImageShowType { get; set; }

        /// <summary>
        /// The wall's size on screen when it was inserted.
        /// </summary>
        public Vector2 ScreenSize { get; set; }
    }
}
