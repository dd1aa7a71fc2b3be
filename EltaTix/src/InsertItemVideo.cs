namespace EltaTix
{
    using Autofac;
    using GalroRo;
    using GarreLor;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.MediaComponent;
    using PriviZo.PPTSceneModule;
    using SylaTec;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// 插入video: the file is copied into the resource cache, then becomes a video element on the
    /// page that was current when the insert was asked for.
    /// </summary>
    [Register(Singleton = true)]
    internal sealed class InsertItemVideo : IInsertItem
    {
        /// <summary>
        /// Raised after each inserted video element is on its page.
        /// </summary>
        public event Action<ItemVideo> OnInsertVideoEnd;

        public bool IsValid(string resPath)
        {
            return !string.IsNullOrEmpty(resPath) && (File.Exists(resPath) || Application.isMobilePlatform)
                && FileExtendHelper.Instance.IsVideoFile(resPath);
        }

        public void Insert(string resPath, Action<int, BaseInstance> callback = null)
        {
            if (!IsValid(resPath) || FileManager.Instance.CurrentFile == null)
            {
                return;
            }
            // The file and page are recorded before the asynchronous copy, as for images.
            var resspotGuid = Guid.NewGuid().ToString();
            ResFactorySync.Instance.AddResSpot(resspotGuid, new List<string> { resPath }, FileManager.Instance.CurrentFile,
                FileManager.Instance.CurrentFile.CurrentPage);
            ResFactory.Instance.SaveLocalResourceToCache(resPath, (Dictionary<string, string> dicRes, string errMsg) =>
            {
                var resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                ResFactorySync.Instance.ClearResSpot(resspotGuid);
                if (resSpot == null || dicRes == null)
                {
                    return;
                }
                foreach (var key in dicRes.Keys)
                {
                    var resFile = dicRes[key];
                    if (!string.IsNullOrEmpty(resFile) && (File.Exists(resFile) || Application.isMobilePlatform))
                    {
                        ItemDataVideo itemData = new ItemDataVideo();
                        itemData.StartSetting = PLAYING_SETTING.CLICK;
                        itemData.MediaMode = MEDIA_MODE.INNER_RECTANGULAR;
                        itemData.AbsolutePath = resFile;
                        itemData.ResFile = key;
                        itemData.LocalPosition = Vector3.zero;
                        itemData.LocalRotation = Vector3.zero;
                        itemData.LocalScale = Vector3.one;
                        Insert(itemData, resSpot, callback);
                    }
                }
            });
        }

        private void Insert(ItemDataVideo data, ResSpot resSpot, Action<int, BaseInstance> callback)
        {
            var item = ItemInstanceFactory.CreateItemInstanceByItemData(data) as ItemVideo;
            if (item == null)
            {
                return;
            }
            FileManager.Instance.AddItem(resSpot.File, resSpot.Page, item);
            ItemHelper.AdaptionPosition(item, resSpot.Page.ListItems);
            // A video's size is known only once it has loaded.
            SceneTrack trackInfo = SceneTrackController.Instance.GetSceneTrackByPage(resSpot.Page);
            item.VideoPlayer.SetAfterLoadCallback(itemVideo => ItemHelper.AdaptionSize(itemVideo, itemVideo.VideoPlayer.GetVideoSize(), trackInfo));
            if (callback != null)
            {
                callback(1, item);
            }
            SnapshotHelper.SnapshotPageDelay(resSpot.Page, 0.2f);
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(resSpot.File, resSpot.Page, item);
            if (OnInsertVideoEnd != null)
            {
                OnInsertVideoEnd(item);
            }
        }
    }
}
