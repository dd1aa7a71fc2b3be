/*
 * Turns a JSON build parameter into an ItemFormComp: the string is deserialized to ItemDataForm,
 * the component is built from that data, created under the given parent, then returned.
 */
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Form;
using System;
using UnityEngine;

namespace PriviZo.FormPlugin
{
    [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemFormComp")]
    public class FormFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // An empty string is rejected here as well as null.
            if (string.IsNullOrEmpty(buildParam))
                throw new ArgumentNullException("buildParam");

            if (parent == null)
                throw new ArgumentNullException("parent");

            var instance = new ItemFormComp(DataConvertUtility.ConvertJsonStringToInstance<ItemDataForm>(buildParam));
            instance.Create(parent);
            return instance;
        }
    }
}
