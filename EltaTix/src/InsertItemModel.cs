namespace EltaTix
{
    using Autofac;
    using GalroRo;
    using GarreLor;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.Model;
    using SylaTec;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// 插入3D模型: each file is copied into the resource cache, then becomes a model element on the
    /// page that was current when the insert was asked for.
    /// </summary>
    [Register(Singleton = true)]
    internal sealed class InsertItemModel : IInsertItem
    {
        public bool IsValid(string resPath)
        {
            return !string.IsNullOrEmpty(resPath) && File.Exists(resPath) && FileExtendHelper.Instance.IsModelFile(resPath);
        }

        /// <summary>
        /// Inserts every valid file; each model is told how many were picked together.
        /// </summary>
        public void InsertFiles(string[] files)
        {
            var valid = new List<string>();
            foreach (var file in files)
            {
                if (IsValid(file))
                {
                    valid.Add(file);
                }
            }
            foreach (var file in valid)
            {
                Insert(file, valid.Count, null);
            }
        }

        public void Insert(string resPath, Action<int, BaseInstance> callback = null)
        {
            if (IsValid(resPath))
            {
                Insert(resPath, 1, callback);
            }
        }

        private void Insert(string resPath, int totalNum, Action<int, BaseInstance> callback)
        {
            if (FileManager.Instance.CurrentFile == null)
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
                    if (string.IsNullOrEmpty(resFile) || !File.Exists(resFile))
                    {
                        continue;
                    }
                    ItemDataModel itemData = new ItemDataModel();
                    itemData.AbsolutePath = CopyExtendFile(resFile);
                    itemData.ResFile = key;
                    itemData.LocalPosition = Vector3.zero;
                    itemData.LocalRotation = Vector3.zero;
                    itemData.LocalScale = Vector3.one;
                    var item = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, totalNum, true);
                    FileManager.Instance.AddItem(resSpot.File, resSpot.Page, item);
                    ItemHelper.AdaptionPosition(item, resSpot.Page.ListItems);
                    if (callback != null)
                    {
                        callback(1, item);
                    }
                    DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(resSpot.File, resSpot.Page, item);
                }
            });
        }

        /// <summary>
        /// A model with files beside it is read from a copy in the settings' temp model directory,
        /// as dropped models are; the cached path stays when the copy fails.
        /// </summary>
        private static string CopyExtendFile(string resPath)
        {
            if (!ItemModel.CheckIsExtendFile(resPath))
            {
                return resPath;
            }
            string directory = PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory;
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            string newPath = Path.Combine(directory, Path.GetFileName(resPath));
            try
            {
                if (!File.Exists(newPath))
                {
                    File.Copy(resPath, newPath);
                }
                return newPath;
            }
            catch
            {
                return resPath;
            }
        }
    }
}
