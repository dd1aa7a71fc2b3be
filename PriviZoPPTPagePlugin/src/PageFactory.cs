/*
 * Turns a JSON build parameter into a live page element. The JSON is deserialized into page data,
 * and each action's sound resource id is resolved to a file path. The page instance is then built
 * and created under the given parent GameObject. The class is marked for singleton registration as
 * an element factory under the key "PPTPage".
 */
using System;
using Autofac;
using CalsaVoCommon;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using PriviZo.PPTPage;
using UnityEngine;
using GarreLor;

namespace PriviZo.PPTPagePlugin
{
    [Register(Singleton = true, As = typeof(IElementFactory), Key = "PPTPage")]
    public class PageFactory : IElementFactory
    {
        #region Public Methods and Operators

        public BaseInstance Create(string buildParam, GameObject parent)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException, before
            // any deserializing.
            if (string.IsNullOrEmpty(buildParam))
            {
                throw new ArgumentNullException("buildParam");
            }
            var pageData = DataConvertUtility.ConvertJsonStringToInstance<PageData>(buildParam);
            if (pageData.ActionDatas != null)
            {
                for (var i = 0; i < pageData.ActionDatas.Count; i++)
                {
                    var actionData = pageData.ActionDatas[i];
                    if (actionData != null && !String.IsNullOrEmpty(actionData.soundId))
                    {
                        // The resolved path is written back onto the action data so that the page
                        // instance built below receives it; null actions or ones without a sound
                        // id keep their existing soundPath.
                        var filePath = ResFactory.Instance.GetFilePathByResourceId(actionData.soundId, string.Empty,
                            string.Empty, string.Empty);
                        actionData.soundPath = filePath;
                    }
                }
            }
            var newPageInstance = new PageInstance(pageData);
            // The instance is created under the parent before it is returned, so callers get an
            // already built page.
            newPageInstance.Create(parent);
            return newPageInstance;
        }

        #endregion
    }
}
