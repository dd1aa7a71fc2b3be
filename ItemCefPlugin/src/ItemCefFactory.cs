  /*
   * Turns a JSON build parameter into an ItemDataCefWeb, wraps it in a new ItemCefWeb, creates
   * that item under the given parent GameObject and returns it as a BaseInstance.
   */
  using System;
  using Autofac;
  using PriviZo.DataProvider.BaseData;
  using PriviZo.DataProvider.DataConvert;
  using CalsaVoCommon;
  using EvvoTix;
  using UnityEngine;
  
  namespace ItemCefPlugin
  {
      [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemCefWeb")]
      public class ItemCefFactory : IElementFactory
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
              // Both inputs are checked first, so deserialization and Create only run with a
              // non-empty string and a non-null parent.
              ItemDataCefWeb data = DataConvertUtility.ConvertJsonStringToInstance<ItemDataCefWeb>(buildParam);
              ItemCefWeb item = new ItemCefWeb(data);
              item.Create(parent);
              return item;
          }
      }
  }
