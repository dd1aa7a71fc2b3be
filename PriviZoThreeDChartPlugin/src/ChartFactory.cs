/*
 * Turns a JSON build parameter into a chart element: the string is deserialized into
 * ItemDataChart, wrapped in an ItemChart, and that item builds itself under the given parent.
 */
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.ThreeDChart;
using System;
using UnityEngine;

namespace PriviZo.ThreeDChartPlugin
{
    [Autofac.Register(Singleton = true, As = typeof(CalsaVoCommon.IElementFactory), Key = "ItemChart")]
    public class ChartFactory :CalsaVoCommon.IElementFactory
    {
        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // Null or empty input is rejected before any deserialization, as is a null parent
            // below.
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }

            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            var item = new ItemChart(DataConvertUtility.ConvertJsonStringToInstance<ItemDataChart>(buildParam));
            item.Create(parent);

            return item;
        } 
      
    }
}
