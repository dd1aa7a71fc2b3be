/*
 * Exposes copy-map operations as observables. For catalogs it covers create, list, rename, delete
 * and upload info. For copy maps it covers create, list, edit, move, delete, share, download URL
 * and search hints. Each method forwards its arguments in declared order to the inherited
 * SendRequest, then casts the returned object to the expected observable, which yields null when
 * the type differs. Awake publishes the static Instance, runs the base Awake, then takes the base
 * URL from the server host in ResInfoConfig, so that host must be configured first.
 */
using System;
using System.Collections.Generic;
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Account;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{

    public class CopyMapApiService : ApiRestAdapter, ICopyMapApi
    {
        public static CopyMapApiService Instance;

        public Converter convert;

        /// <summary>
        /// Order matters: Instance is reachable before base.Awake, and baseUrl is assigned only
        /// after base.Awake returns.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }
        /// <summary>
        /// The base adapter receives ICopyMapApi from this method.
        /// </summary>
        protected override Type GetInterfaceType()
        {
            return typeof(ICopyMapApi);
        }

        protected override void SetBaseUrl()
        {
            // The host is read once, at Awake. A later SetServerHost call does not change this
            // service's base URL.
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            convert = new DefalutConvert();
        }
        #region 本地资源库

        public IObservable<CopyMapCategoryItem> CreateCopyMapCatalog([BodyAttribute] CopyMapCatalogBody copyMapCatalogBody)
        {
            return SendRequest<CopyMapCategoryItem>(copyMapCatalogBody) as IObservable<CopyMapCategoryItem>;
        }

        /// <summary>
        /// Requests the response as raw text. When requests go through BusinessServiceHttpImpl's Rx
        /// path, a string result skips the converter.
        /// </summary>
        public IObservable<string> GetCopyMapCatalogList()
        {
            return SendRequest<string>() as IObservable<string>;
        }

        public IObservable<BaseEntry<CopyMapCategoryItem>> ModifyCopyMapCatalog([PathAttribute("catalog_id")]string catalogId, [BodyAttribute] CopyMapCatalogBody copyMapCatalogBody)
        {
            return SendRequest<BaseEntry<CopyMapCategoryItem>>(catalogId, copyMapCatalogBody) as IObservable<BaseEntry<CopyMapCategoryItem>>;
        }

        /// <summary>
        /// The catalog id fills the path segment, and the proposed name is sent as the name query
        /// value.
        /// </summary>
        public IObservable<NewCopyMapCatalogItem> GetNewCopyMapCatalogName([PathAttribute("catalog_id")]string catalogId, [QueryAttribute("name")]string copyMapCatalogName)
        {
            return SendRequest<NewCopyMapCatalogItem>(catalogId, copyMapCatalogName) as IObservable<NewCopyMapCatalogItem>;
        }

        public IObservable<BaseEntry<CopyMapCategoryItem>> DelCopyMapCatalog([PathAttribute("catalog_id")]string catalogId)
        {
            return SendRequest<BaseEntry<CopyMapCategoryItem>>(catalogId) as IObservable<BaseEntry<CopyMapCategoryItem>>;
        }

        public IObservable<UpLoadInfoItem> GetCopyMapUpLoadInfo([QueryAttribute("copymap_id")]string copyMapId)
        {
            return SendRequest<UpLoadInfoItem>(copyMapId) as IObservable<UpLoadInfoItem>;
        }

        #endregion

        #region 副本资源
        /// <summary>
        /// The copyMapId argument fills the catalog_id path segment, as it also does in
        /// GetCopyMapInfo and the edit methods below.
        /// </summary>
        public IObservable<CreateCopyMapItem> CreateCopyMapByCatalogId([PathAttribute("catalog_id")]string copyMapId, [BodyAttribute] CreateCopyMapBody createCopyMapBody)
        {
            return SendRequest<CreateCopyMapItem>(copyMapId, createCopyMapBody) as IObservable<CreateCopyMapItem>;
        }
        /// <summary>
        /// 创建副本
        /// </summary>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        public IObservable<CreateCopyMapItem> CreateCopyMap([BodyAttribute] CreateCopyMapBody createCopyMapBody)
        {
            return SendRequest<CreateCopyMapItem>(createCopyMapBody) as IObservable<CreateCopyMapItem>;
        }
        /// <summary>
        /// 按目录获取副本列表
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="words"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <param name="sorts"></param>
        /// <returns></returns>
        public IObservable<BaseEntry<CopyMapItemInfo>> GetCopyMapListByCatalog([PathAttribute("catalog_id")]string catalogId, [QueryAttribute("words")]string words, [QueryAttribute("page")]string page, [QueryAttribute("size")]string size, [QueryAttribute("sorts")]string sorts)
        {
            // Paging and sorting arrive as strings and are forwarded unchanged. Callers format
            // them, for example page "1" and size "20".
            return SendRequest<BaseEntry<CopyMapItemInfo>>(catalogId, words, page, size, sorts) as IObservable<BaseEntry<CopyMapItemInfo>>;
        }

        public IObservable<CopyMapItemInfo> GetCopyMapInfo([PathAttribute("catalog_id")] string copyMapId)
        {
            return SendRequest<CopyMapItemInfo>(copyMapId) as IObservable<CopyMapItemInfo>;
        }

        /// <summary>
        /// The title, description and cover edits each send one body object to the same path
        /// binding and return the raw response text.
        /// </summary>
        public IObservable<string> ModifyCopyMapName([PathAttribute("catalog_id")] string copyMapId, [BodyAttribute] CopyMapTitleBody copyMapTitleBody)
        {
            return SendRequest<string>(copyMapId, copyMapTitleBody) as IObservable<string>;
        }

        public IObservable<string> ModifyCopyMapDes([PathAttribute("catalog_id")] string copyMapId, [BodyAttribute] CopymapDesBody copyMapDesBody)
        {
            return SendRequest<string>(copyMapId, copyMapDesBody) as IObservable<string>;
        }

        public IObservable<string> ModifyCopyMapCover([PathAttribute("catalog_id")] string copyMapId, [BodyAttribute] CopyMapCoverBody copyMapCoverBody)
        {
            return SendRequest<string>(copyMapId, copyMapCoverBody) as IObservable<string>;
        }
        /// <summary>
        /// 移动副本到新目录
        /// </summary>
        /// <param name="copyMapIds"></param>
        /// <param name="targetCatalogBody"></param>
        /// <returns></returns>
        public IObservable<string> MoveCopyMapTNewCatalog([QueryAttribute("copymap_ids")]string copyMapIds, [BodyAttribute] TargetCatalogBody targetCatalogBody)
        {
            // All ids travel in a single copymap_ids query string, so the caller must join several
            // ids beforehand.
            return SendRequest<string>(copyMapIds, targetCatalogBody) as IObservable<string>;
        }
        /// <summary>
        /// 基于copymapId，创建新版本的副本
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        public IObservable<CreateCopyMapItem> CreateCopyMapNewVersion([PathAttribute("catalog_id")]string copyMapId, [BodyAttribute] CreateCopyMapBody createCopyMapBody)
        {
            // Takes the same arguments as CreateCopyMapByCatalogId, bound to the same path name
            // and body.
            return SendRequest<CreateCopyMapItem>(copyMapId, createCopyMapBody) as IObservable<CreateCopyMapItem>;
        }

        public IObservable<UrlResponseItem> GetCopyMapDownLoadUrl(string copyMapId, string userId)
        {
            // Unlike the other methods, neither parameter carries a path or query attribute.
            return SendRequest<UrlResponseItem>(copyMapId, userId) as IObservable<UrlResponseItem>;
        }

        public IObservable<string> DelCopyMapIds([QueryAttribute("copymap_ids")] string copyMapIds)
        {
            // Like the move call, this takes every id in one query string.
            return SendRequest<string>(copyMapIds) as IObservable<string>;
        }

        public IObservable<string> ModifyCopyMapAuthor([PathAttribute("copymap_id")] string copyMapId, [BodyAttribute] CopyMapAuthorItem author)
        {
            return SendRequest<string>(copyMapId, author) as IObservable<string>;
        }

        /// <summary>
        /// Both query values are forwarded to SendRequest, like the other methods here.
        /// </summary>
        public IObservable<List<string>> GetHotSearchList([QueryAttribute("days_before")] string daysBefore, [QueryAttribute("max_return_number")] string maxReturnNum)
        {
            // Both limits are strings such as "7" and "10". The reply is a plain list of search
            // terms.
            return SendRequest<List<string>>(daysBefore, maxReturnNum) as IObservable<List<string>>;
        }

        /// <summary>
        /// As with GetHotSearchList, both arguments are passed on.
        /// </summary>
        public IObservable<List<string>> GetAssociateContent([QueryAttribute("keyword")] string keyword, [QueryAttribute("max_return_number")] string maxReturnNum)
        {
            return SendRequest<List<string>>(keyword, maxReturnNum) as IObservable<List<string>>;
        }

        public IObservable<CopyMapShareItem> GetCopyMapShareId([PathAttribute("resource_id")] string resourceId, [BodyAttribute] CopyMapShareBody copyMapShareBody)
        {
            // The resource id fills the resource_id path segment, and the share settings go in the
            // body.
            return SendRequest<CopyMapShareItem>(resourceId, copyMapShareBody) as IObservable<CopyMapShareItem>;
        }

        public IObservable<KeywordResponse> GetDefaultKeyWord([QueryAttribute("days_before")] string daysBefore, [QueryAttribute("min_cnt")] string minCnt)
        {
            // The day window and the minimum count are forwarded as query strings, in that order.
            return SendRequest<KeywordResponse>(daysBefore, minCnt) as IObservable<KeywordResponse>;
        }
        #endregion
    }
}
