using System;
using System.Collections;
using System.Collections.Generic;
using PRIRAVEXCommon;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// A photo wall: its images, in ImgPathList order, fill the item's width and height as a grid
    /// (see ReshImgListState), one PhotoWallImageItem a cell.
    /// </summary>
    public class PhotoWallComp : BaseInstance
    {
        public ItemDataPhotoWall itemDataPhotoWall;

        public List<PhotoWallImageItem> imageItemList = new List<PhotoWallImageItem>();

        public PWAnimStyle currentPWAnimStyle = new PWAnimStyle();

        /// <summary>
        /// Raised one frame after the wall's pictures are laid out.
        /// </summary>
        public event EventHandler<PhotoWallEventArgs> EventOnPhotoWallFinish;

        /// <summary>
        /// An image that cannot be read leaves its cell empty.
        /// </summary>
        public override void SyncData()
        {
            base.SyncData();
            SyncPlace();
        }

        public override void Create(GameObject parent)
        {
            if (Root == null)
            {
                Root = new GameObject("PhotoWall" + Data.Id, typeof(RectTransform));
                // A new wall (the insert dialog's) is given its size as ScreenSize.
                if (Data.Width <= 0 || Data.Height <= 0)
                {
                    Data.Width = itemDataPhotoWall.ScreenSize.x;
                    Data.Height = itemDataPhotoWall.ScreenSize.y;
                }
                Root.GetComponent<RectTransform>().sizeDelta = new Vector2(Data.Width, Data.Height);
                ReshImgListState(true);
                Root.transform.localPosition = Data.LocalPosition;
                Root.transform.localRotation = Quaternion.Euler(Data.LocalRotation);
                Root.transform.localScale = Data.LocalScale;
            }
            base.Create(parent);
        }

        /// <summary>
        /// Inserts the pictures before the one at index id (at the end when id is past it).
        /// </summary>
        public void InsertImage(int id, List<string> paths)
        {
            List<string> list = ImagePaths();
            list.InsertRange(Mathf.Clamp(id, 0, list.Count), paths);
            ReshImgListState(true);
        }

        public void AddImageList(List<string> paths)
        {
            ImagePaths().AddRange(paths);
            ReshImgListState(true);
        }

        /// <summary>
        /// Removes the picture at index id from the data and its cell; ReshImgListState lays the
        /// rest out again.
        /// </summary>
        public void DeleteItemByID(int id)
        {
            List<string> list = ImagePaths();
            if (id < 0 || id >= list.Count)
            {
                return;
            }
            list.RemoveAt(id);
            if (itemDataPhotoWall.ResFiles != null && id < itemDataPhotoWall.ResFiles.Count)
            {
                itemDataPhotoWall.ResFiles.RemoveAt(id);
            }
            if (id < imageItemList.Count)
            {
                Object.Destroy(imageItemList[id].gameObject);
                imageItemList.RemoveAt(id);
            }
        }

        /// <summary>
        /// Puts the pictures in the given order of their current indexes.
        /// </summary>
        public void OnOrderChangeEnd(List<int> order)
        {
            List<string> list = ImagePaths();
            List<string> resFiles = itemDataPhotoWall.ResFiles;
            var newList = new List<string>();
            var newResFiles = new List<string>();
            foreach (int index in order)
            {
                newList.Add(list[index]);
                if (resFiles != null && index < resFiles.Count)
                {
                    newResFiles.Add(resFiles[index]);
                }
            }
            itemDataPhotoWall.ImgPathList = newList;
            if (resFiles != null && newResFiles.Count == resFiles.Count)
            {
                itemDataPhotoWall.ResFiles = newResFiles;
            }
            ReshImgListState(true);
        }

        public void SwitchShowType(PhotoWallShowType showType)
        {
            itemDataPhotoWall.ShowType = showType;
            ReshImgListState(true);
        }

        public void SetAllImageSize(ItemImageShowType imageShowType)
        {
            itemDataPhotoWall.ImageShowType = imageShowType;
            ReshImgListState(false);
        }

        public void SetPhotoWallPlayMode(PhotoWallPlayMode playMode)
        {
            itemDataPhotoWall.PlayMode = playMode;
        }

        /// <summary>
        /// Builds the cells again from ImgPathList when rebuild is set, else only lays the
        /// existing cells out again. The pictures fill the wall as a grid of equal cells, row by
        /// row from the top left, with as many columns as the square root of their count rounded
        /// up.
        /// </summary>
        public void ReshImgListState(bool rebuild)
        {
            if (Root == null)
            {
                return;
            }
            List<string> paths = ImagePaths();
            if (rebuild)
            {
                foreach (var item in imageItemList)
                {
                    Object.Destroy(item.gameObject);
                }
                imageItemList.Clear();
                for (int i = 0; i < paths.Count; i++)
                {
                    var cell = new GameObject("Photo" + i, typeof(RectTransform));
                    cell.transform.SetParent(Root.transform, false);
                    cell.AddComponent<RawImage>().texture = ImageLoader.Instance.LoadTexture2D(paths[i], false, TextureFormat.RGBA32, true);
                    var imageItem = cell.AddComponent<PhotoWallImageItem>();
                    imageItem.ImagePath = paths[i];
                    imageItemList.Add(imageItem);
                }
            }
            int count = imageItemList.Count;
            int columns = Mathf.CeilToInt(Mathf.Sqrt(count));
            int rows = columns == 0 ? 0 : Mathf.CeilToInt(count / (float)columns);
            for (int i = 0; i < count; i++)
            {
                var cellRect = imageItemList[i].GetComponent<RectTransform>();
                cellRect.sizeDelta = new Vector2(Data.Width / columns, Data.Height / rows);
                cellRect.anchoredPosition = new Vector2((i % columns + 0.5f) * cellRect.sizeDelta.x - Data.Width / 2,
                    Data.Height / 2 - (i / columns + 0.5f) * cellRect.sizeDelta.y);
            }
            Task.CreateTask(RaiseFinish(), true);
        }

        private List<string> ImagePaths()
        {
            if (itemDataPhotoWall.ImgPathList == null)
            {
                itemDataPhotoWall.ImgPathList = new List<string>();
            }
            return itemDataPhotoWall.ImgPathList;
        }

        private IEnumerator RaiseFinish()
        {
            yield return null;
            if (EventOnPhotoWallFinish != null)
            {
                EventOnPhotoWallFinish(this, new PhotoWallEventArgs { PhotoWall = this });
            }
        }
    }
}
