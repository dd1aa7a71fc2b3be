/*
 * Lists the resource ids a page needs. It collects the panorama key, then the image scene path,
 * then each action's sound id in list order, and skips null or empty values. The class is marked
 * for singleton registration under the same "PPTPage" key as the page factory.
 */
using System;
using System.Collections.Generic;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTPage;

namespace PriviZo.PPTPagePlugin
{
    [Register(Singleton = true, As = typeof(IResourceElement), Key = "PPTPage")]
    public class PageResourceElement : IResourceElement
    {
        #region Public Methods and Operators

        public List<string> GetElementRes(BaseData itemData)
        {
            if (itemData == null)
            {
                throw new ArgumentNullException("itemData");
            }
            if (itemData is PageData)
            {
                var pageData = itemData as PageData;
                var resIDs = new List<string>();
                // Example: panoramaKey "p", an empty imageScenePath and actions with sound ids
                // "s1" and null give ["p", "s1"]; repeated ids are not removed.
                if (!string.IsNullOrEmpty(pageData.panoramaKey))
                {
                    resIDs.Add(pageData.panoramaKey);
                }
                if (!string.IsNullOrEmpty(pageData.imageScenePath))
                {
                    resIDs.Add(pageData.imageScenePath);
                }

                if (pageData.ActionDatas != null)
                {
                    for (var i = 0; i < pageData.ActionDatas.Count; i++)
                    {
                        var actionData = pageData.ActionDatas[i];
                        if (actionData != null && !String.IsNullOrEmpty(actionData.soundId))
                        {
                            // Sound ids are returned raw here, whereas the factory resolves them
                            // to file paths.
                            resIDs.Add(actionData.soundId);
                        }
                    }
                }
                return resIDs;
            }
            else
            {
                // Any non-page data throws instead of returning an empty list.
                throw new ArgumentException("itemData");
            }
        }

        #endregion
    }
}
