/*
 * Turns a JSON build string into a word-cloud element: it checks both arguments, deserializes the
 * string into ItemDataWordCloud, wraps it in an ItemWordCloud, builds that under the parent object
 * and returns it.
 */
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using CalsaVoCommon;
using PriviZo.WordCloud;
using System;
using UnityEngine;

namespace PriviZo.WordCloudPlugin
{
    /// <summary>
    /// 词云工厂
    /// </summary>
    [Register(Singleton = true, As = typeof(IElementFactory), Key = "ItemWordCloud")]
    public class WordCloudFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // An empty string is rejected as well as null, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            ItemDataWordCloud data = DataConvertUtility.ConvertJsonStringToInstance<ItemDataWordCloud>(buildParam);
            ItemWordCloud itemWordCloud = new ItemWordCloud(data);
            // The element is returned only after it is built under the parent.
            itemWordCloud.Create(parent);
            return itemWordCloud;
        }
    }
}
