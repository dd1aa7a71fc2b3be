/*
 * Does the same job as the audio factory but for video. It builds an ItemVideo registered under
 * key "ItemVideo".
 */
namespace PriviZo.MediaComponentPlugin
{
    using Autofac;
    using DataProvider.BaseData;
    using DataProvider.DataConvert;
    using CalsaVoCommon;
    using PriviZo.MediaComponent;
    using System;
    using UnityEngine;
    using GarreLor;

    [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemVideo")]
    public class VideoFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // An empty string is rejected just like null, and both raise ArgumentNullException.
            if(string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }

            if(parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            ItemDataVideo itemData = DataConvertUtility.ConvertJsonStringToInstance<ItemDataVideo>(buildParam);

            if (!string.IsNullOrEmpty(itemData.ResFile))
            {
                // Despite its name, resourceId holds the file path returned for ResFile.
                string resourceId = ResFactory.Instance.GetFilePathByResourceId(itemData.ResFile, string.Empty, string.Empty, string.Empty);
                itemData.AbsolutePath = resourceId;
                // The same resolved path goes into both AbsolutePath and VideoPath, and without
                // ResFile both keep their deserialized values.
                itemData.VideoPath = resourceId;
            }

            PriviZo.MediaComponent.ItemVideo item = new PriviZo.MediaComponent.ItemVideo(itemData);
            item.Create(parent);
            return item;
        }
    }
}
