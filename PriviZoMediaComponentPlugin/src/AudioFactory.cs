/*
 * Turns a JSON build string into an audio element. The inputs are checked first, then the string
 * is deserialized into ItemDataAudio, and any resource file is resolved to an absolute path
 * through ResFactory. The ItemAudio is then built and created under the given parent. The
 * registration makes it a singleton under key "ItemAudio", and the class holds no fields, so
 * concurrent calls share no state.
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

    [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemAudio")]
    public class AudioFactory : IElementFactory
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

            ItemDataAudio itemData = DataConvertUtility.ConvertJsonStringToInstance<ItemDataAudio>(buildParam);

            // When ResFile is null or empty, AbsolutePath keeps whatever value the JSON supplied.
            if (!string.IsNullOrEmpty(itemData.ResFile))
            {
                string resourceId = ResFactory.Instance.GetFilePathByResourceId(itemData.ResFile, string.Empty, string.Empty, string.Empty);
                itemData.AbsolutePath = resourceId;
            }

            PriviZo.MediaComponent.ItemAudio item = new PriviZo.MediaComponent.ItemAudio(itemData);
            // The element is returned only after Create has been called with the parent.
            item.Create(parent);
            return item;
        }
    }
}
