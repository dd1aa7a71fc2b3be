/*
 * Turns a JSON build parameter into a ready element: it checks both arguments, deserializes the
 * string into ItemDataHeadFoot, builds an ItemHeadFoot from that data, calls its Create with the
 * parent and returns it. One shared instance is registered under the key "ItemHeadFoot".
 */
using System;
using Autofac;
using HeadFoot;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;

namespace HeadFootPlugin
{
    [Register(As = typeof(IElementFactory), Key = "ItemHeadFoot", Singleton = true)]
    public class HeadFootFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // An empty string also throws ArgumentNullException, not ArgumentException.
            if (String.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }

            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            var data = DataConvertUtility
                .ConvertJsonStringToInstance<ItemDataHeadFoot>(buildParam);

            var headFoot = new ItemHeadFoot(data);
            headFoot.Create(parent);
            return headFoot;
        }
    }
}
