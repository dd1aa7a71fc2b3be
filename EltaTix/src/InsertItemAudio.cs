namespace EltaTix
{
    using Autofac;
    using GalroRo;
    using GarreLor;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.MediaComponent;
    using SylaTec;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// 插入audio: the file is copied into the resource cache, then becomes a audio element on the
    /// page that was current when the insert was asked for.
    /// </summary>
    [Register(Singleton = true)]
    internal sealed class InsertItemAudio : IInsertItem
    {
        // The width and height of a new audio's icon, in page units.
        private const float AudioIconSize = 100f;

        /// <summary>
        /// Raised after each inserted audio element is on its page.
        /// </summary>
        public event Action<ItemAudio> OnInsertAudioEnd;

        public bool IsValid(string resPath)
        {
            return !string.IsNullOrEmpty(resPath) && (File.Exists(resPath) || Application.isMobilePlatform)
                && FileExtendHelper.Instance.IsAudioFile(resPath);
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
                        ItemDataAudio itemData = new ItemDataAudio();
                        itemData.startType = AudioStartType.click;
                        itemData.volume = 1f;
                        itemData.fileTitle = Path.GetFileName(resPath);
                        itemData.AbsolutePath = resFile;
                        itemData.ResFile = key;
                        itemData.LocalPosition = Vector3.zero;
                        itemData.LocalRotation = Vector3.zero;
                        itemData.LocalScale = Vector3.one;
                        itemData.Width = AudioIconSize;
                        itemData.Height = AudioIconSize;
                        Insert(itemData, resSpot, callback);
                    }
                }
            });
        }

        private void Insert(ItemDataAudio data, ResSpot resSpot, Action<int, BaseInstance> callback)
        {
            var item = ItemInstanceFactory.CreateItemInstanceByItemData(data) as ItemAudio;
            if (item == null)
            {
                return;
            }
            FileManager.Instance.AddItem(resSpot.File, resSpot.Page, item);
            ItemHelper.AdaptionPosition(item, resSpot.Page.ListItems);
            if (callback != null)
            {
                callback(1, item);
            }
            SnapshotHelper.SnapshotPageDelay(resSpot.Page, 0.2f);
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(resSpot.File, resSpot.Page, item);
            if (OnInsertAudioEnd != null)
            {
                OnInsertAudioEnd(item);
            }
        }
    }
}
