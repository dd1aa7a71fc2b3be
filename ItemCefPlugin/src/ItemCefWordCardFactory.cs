  /*
   * Builds a word card element: the JSON build parameter is deserialized into ItemDataWordCard and
   * passed to a new ItemCefWordCard, which is created under the parent GameObject and then
   * returned.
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
      [RegisterAttribute(Singleton = true, As = typeof(IElementFactory), Key = "ItemDataWordCard")]
      public class ItemCefWordCardFactory : IElementFactory
      {
          public BaseInstance Create(string buildParam, GameObject parent)
          {
              // An empty string fails the same way as null, with ArgumentNullException, before any
              // JSON parsing is attempted.
              if (string.IsNullOrEmpty(buildParam))
              {
                  throw new ArgumentNullException("buildParam");
              }
              if (parent == null)
              {
                  throw new ArgumentNullException("parent");
              }
              ItemDataWordCard data = DataConvertUtility.ConvertJsonStringToInstance<ItemDataWordCard>(buildParam);
              var item = new ItemCefWordCard(data);
              item.Create(parent);
              return item;
          }
      }
  }
