/*
 * Places embedded web-page items on presentation pages, either from a plain URL or from an
 * exercise resource that is first saved to the local cache. Width and height default to 1000 by
 * 700, and the setters change them for later inserts on this singleton-registered instance.
 * InsertQuestion records a resource spot for the current file and page before the asynchronous
 * cache call, so items land on the page that was current when the request began. Both paths end in
 * the item-level Insert, which adds, places, scales and registers the item and then reports it
 * through the callback.
 */
using GalroRo;
using SylaTec;
using EvvoTix;
using PriviZo.DataProvider.BaseData;
using Autofac;
using PriviZo.ActionComponent;
using EltaTix;
using UnityEngine;
using GarreLor;

namespace EltaTix
{
    [Autofac.Register(Singleton = true)]
    internal sealed class InsertItemCef : IInsertItem
    {
        private int _cefWidth = 1000;
        private int _cefHeight = 700;

        public void SetCefWidth(int width)
        {
            _cefWidth = width;
        }

        public void SetCefHeight(int height)
        {
            _cefHeight = height;
        }
        
        /// <summary>
        /// Accepts every resource path.
        /// </summary>
        public bool IsValid(string resPath)
        {
            return true;
        }

        public void Insert(string url, System.Action<int, BaseInstance> callback = null)
        {
            var data = new EvvoTix.ItemDataCefWeb();
            data.Width = _cefWidth;
            data.Height = _cefHeight;
            data.urlPath = url;
            // With no resource spot, the item goes to the current file's current page.
            Insert(data, null, callback);
        }

        public void InsertQuestion(string url, System.Action<int, BaseInstance> callback = null)
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                // A new GUID keys the spot, so the callback fetches and clears only this request's
                // target.
                string resspotGuid = System.Guid.NewGuid().ToString();
                var targetPath = url;
                Debug.Log("习题下载路径：" + targetPath);
                ResFactorySync.Instance.AddResSpot(resspotGuid, new System.Collections.Generic.List<string>() {targetPath}, FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);
                ResFactory.Instance.SaveLocalResourceToCache(targetPath, (dicRes, errMsg) =>
                {
                    var resSpot = ResFactorySync.Instance.GetResSpot(resspotGuid);
                    // The spot is cleared before it is used, so it is read only once. When it is
                    // null, nothing is inserted.
                    ResFactorySync.Instance.ClearResSpot(resspotGuid);
                    if (resSpot != null)
                    {
                        // One item is inserted for each cached entry with a non-empty value. The
                        // key becomes ResFile, the value becomes AbsolutePath, and the URL is the
                        // exercises path for that value.
                        foreach (var key in dicRes.Keys)
                        {
                            var value = dicRes[key];
                            if (string.IsNullOrEmpty(value))
                            {
                                continue;
                            }
                        
                            var path = ResourcesCenterData.ResourcesCenterDataMgr.Instance.GetExerisesPath(value);
                            Debug.Log("习题缓存路径：" + value);
                            var data = new EvvoTix.ItemDataCefWeb();
                            data.Width = _cefWidth;
                            data.Height = _cefHeight;
                            data.AbsolutePath = value;
                            data.ResFile = key;
                            data.urlPath = path;
                            Insert(data, resSpot, callback);
                        }
                    }
                });
            }
        }

        public void Insert(EvvoTix.ItemDataCefWeb itemDataCefWeb, ResSpot resSpot = null, System.Action<int, BaseInstance> callback = null)
        {
            var item = new EvvoTix.ItemCefWeb(itemDataCefWeb);

            if (resSpot != null)
            {
                FileManager.Instance.AddItem(resSpot.File, resSpot.Page, item);
                ItemHelper.AdaptionPosition(item, resSpot.Page.ListItems);
            }
            else
            {
                FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item);
                ItemHelper.AdaptionPosition(item, FileManager.Instance.CurrentFile.CurrentPage.ListItems);
            }

            item.Root.transform.localPosition = Vector3.zero;

            // Below a 1920-pixel screen width the item shrinks in proportion, so 1280 gives
            // 1280/1920 ≈ 0.667. At 1920 or wider, the scale is left unchanged.
            if (Screen.width < 1920)
            {
                item.Root.transform.localScale = Vector3.one * Screen.width / 1920f;
            }

            if (resSpot != null)
            {
                // Both branches register the add with ArtificialOperationItem for the same file
                // and page the item was added to, then invoke the callback with 1 and the item.
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(resSpot.File, resSpot.Page, item);
                callback?.Invoke(1, item);
            }
            else
            {
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item);
                callback?.Invoke(1, item);
            }
        }
    }
}
