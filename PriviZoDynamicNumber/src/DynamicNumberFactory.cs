using System;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;

namespace PriviZo.DynamicNumber
{
    /// <summary>
    /// Builds the dynamic number element of a document from its saved data; registered as a singleton
    /// under "ItemDynamicNumber", the tag its item is saved under.
    /// </summary>
    [Register(Singleton = true, As = typeof(IElementFactory), Key = "ItemDynamicNumber")]
    public class DynamicNumberFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            ItemDynamicNumberData data = DataConvertUtility.ConvertJsonStringToInstance<ItemDynamicNumberData>(buildParam);
            ItemDynamicNumber item = new ItemDynamicNumber(data);
            item.Create(parent);
            return item;
        }
    }
}
