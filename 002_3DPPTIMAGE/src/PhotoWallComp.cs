using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using UnityEngine.UI;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// A photo wall: its images, in ImgPathList order, fill the item's width and height as a grid
    /// of equal cells, row by row from the top left, with as many columns as the square root of
    /// their count rounded up.
    /// </summary>
    public class PhotoWallComp : BaseInstance
    {
        public ItemDataPhotoWall itemDataPhotoWall;

        /// <summary>
        /// An image that cannot be read leaves its cell empty.
        /// </summary>
        public override void Create(GameObject parent)
        {
            if (Root == null)
            {
                Root = new GameObject("PhotoWall" + Data.Id, typeof(RectTransform));
                var rect = Root.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(Data.Width, Data.Height);
                List<string> paths = itemDataPhotoWall.ImgPathList ?? new List<string>();
                int columns = Mathf.CeilToInt(Mathf.Sqrt(paths.Count));
                int rows = columns == 0 ? 0 : Mathf.CeilToInt(paths.Count / (float)columns);
                for (int i = 0; i < paths.Count; i++)
                {
                    var cell = new GameObject("Photo" + i, typeof(RectTransform));
                    cell.transform.SetParent(Root.transform, false);
                    var cellRect = cell.GetComponent<RectTransform>();
                    cellRect.sizeDelta = new Vector2(Data.Width / columns, Data.Height / rows);
                    cellRect.anchoredPosition = new Vector2((i % columns + 0.5f) * cellRect.sizeDelta.x - Data.Width / 2,
                        Data.Height / 2 - (i / columns + 0.5f) * cellRect.sizeDelta.y);
                    cell.AddComponent<RawImage>().texture = ImageLoader.Instance.LoadTexture2D(paths[i], false, TextureFormat.RGBA32, true);
                }
                Root.transform.localPosition = Data.LocalPosition;
                Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
                Root.transform.localScale = Data.LocalScale;
            }
            base.Create(parent);
        }
    }
}
