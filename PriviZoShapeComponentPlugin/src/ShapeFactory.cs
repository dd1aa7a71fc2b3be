/*
 * Builds a 2D shape element from a JSON build parameter by checking both arguments, deserializing
 * the string into ItemDataShape2D, wrapping it in an ItemShape2D and having that instance create
 * itself under the given parent before returning it.
 */
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using System;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ShapeComponent;
using UnityEngine;

namespace PriviZo.ShapeComponentPlugin
{
    [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemShape2D")]
    public class ShapeFactory : IElementFactory
    {
        public BaseInstance Create(string buildParam,
                                           UnityEngine.GameObject parent)
        {
            // An empty string is rejected as well as null, and both cases throw
            // ArgumentNullException.
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new System.ArgumentNullException("buildParam");
            }
            if (parent == null)
            {
                throw new System.ArgumentNullException("parent");
            }
            var result = new ItemShape2D(DataConvertUtility.ConvertJsonStringToInstance<ItemDataShape2D>(buildParam));
            result.Create(parent);
            return result;
        }
    }
}
