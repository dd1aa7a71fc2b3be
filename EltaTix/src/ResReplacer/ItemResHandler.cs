using System;
using _3DPPT_IMAGE;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using UnityEngine;

namespace EltaTix.ResReplacer
{
    /// <summary>
    /// Swaps ItemInstance for a new image or video item on the same page, at the same position,
    /// rotation and scale. With isDefaultSize the new item takes the picture's own size, else the
    /// old item's size.
    /// </summary>
    public class ItemResHandler : IReplaceResHandler, IImageConverter, IVideoConverter
    {
        public BaseInstance ItemInstance { get; set; }

        public void ConvertToImage(ConvertImageParam param, Action<BaseInstance> callback = null)
        {
            var data = new ItemDataImage();
            data.Frameid = string.Empty;
            Vector2 size = param.isDefaultSize ? ImageLoader.Instance.GetImageSize(param.resPath, null) : Vector2.zero;
            Replace(data, param.resFile, param.resPath, size, callback);
        }

        public void ConvertToVideo(ConvertVideoParam param, Action<BaseInstance> callback = null)
        {
            var data = new ItemDataVideo();
            data.StartSetting = PLAYING_SETTING.CLICK;
            data.MediaMode = MEDIA_MODE.INNER_RECTANGULAR;
            Replace(data, param.resFile, param.resPath, Vector2.zero, callback);
        }

        private void Replace(BaseData data, string resFile, string resPath, Vector2 size, Action<BaseInstance> callback)
        {
            BaseInstance oldItem = ItemInstance;
            FileInstance file = oldItem != null ? FileManager.Instance.GetFileByItem(oldItem) : null;
            PageInstance page = file?.GetPageByItem(oldItem);
            if (page == null)
                return;
            oldItem.SyncData();
            data.AbsolutePath = resPath;
            data.ResFile = resFile;
            data.LocalPosition = oldItem.Data.LocalPosition;
            data.LocalRotation = oldItem.Data.LocalRotation;
            data.LocalScale = oldItem.Data.LocalScale;
            data.Width = size.x > 0 ? size.x : oldItem.Data.Width;
            data.Height = size.y > 0 ? size.y : oldItem.Data.Height;
            FileManager.Instance.RemoveItem(file, page, oldItem);
            BaseInstance newItem = ItemInstanceFactory.CreateItemInstanceByItemData(data);
            if (newItem == null)
                return;
            FileManager.Instance.AddItem(file, page, newItem);
            callback?.Invoke(newItem);
        }
    }
}
