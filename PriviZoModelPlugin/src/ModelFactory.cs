/*
 * Builds an item model under a given Unity parent from a JSON build string. The string is parsed
 * into an ItemDataModel, its ResFile resource id, when present, is resolved through ResFactory to
 * a file path stored in AbsolutePath, and an ItemModel made from that data is created under the
 * parent and returned. The class is registered as a singleton IElementFactory under the key
 * "ItemModel".
 */
namespace PriviZo.ModelPlugin
{
    using Autofac;
    using UnityEngine;
    using CalsaVoCommon;
    using GarreLor;
    using PriviZo.DataProvider.BaseData;
    using PriviZo.DataProvider.DataConvert;
    using PriviZo.Model;
    using System;
    /// <summary>
    /// 对象工厂
    /// </summary>
    [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemModel")]
    public class ModelFactory : IElementFactory
    {
        /// <summary>
        /// 根据参数创建构建对象
        /// </summary>
        /// <param name="buildParam">构建参数</param>
        /// <param name="parent">父控件</param>
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // Both arguments are checked before parsing, so an empty string or a null parent
            // throws ArgumentNullException and nothing is built.
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }

            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            
            var itemDataModel = DataConvertUtility.ConvertJsonStringToInstance<ItemDataModel>(buildParam);
            // When ResFile is empty, AbsolutePath is not set here.
            if (!string.IsNullOrEmpty(itemDataModel.ResFile))
            {
                var path = ResFactory.Instance.GetFilePathByResourceId(itemDataModel.ResFile, string.Empty, string.Empty, string.Empty);
                itemDataModel.AbsolutePath = path;
            }
            
            var itemModel = new ItemModel(itemDataModel);
            // The model is returned only after Create(parent) has run on it.
            itemModel.Create(parent);
            return itemModel;
        }
    }
}
