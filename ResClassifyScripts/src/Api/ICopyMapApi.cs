using System;
using System.Collections.Generic;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;
using ResClassify.Scripts.Bean;

namespace ResClassify.Scripts.Api
{
    /// <summary>
    /// 拷贝地图资源api
    /// </summary>
    public interface ICopyMapApi
    {
        /// <summary>
        /// 新建分组 (POST /v1.0/user_copymap_catalogs)
        /// </summary>
        /// <param name="copyMapCatalogBody"></param>
        /// <returns></returns>
        [Post("/v1.0/user_copymap_catalogs")]
        IObservable<CopyMapCategoryItem> CreateCopyMapCatalog([Body] CopyMapCatalogBody copyMapCatalogBody);
        /// <summary>
        /// 获取分组列表 (GET /v1.0/user_copymap_catalogs)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/user_copymap_catalogs")]
        IObservable<string> GetCopyMapCatalogList();
        /// <summary>
        ///修改分组名称 (PUT /v1.0/user_copymap_catalogs/{catalog_id}/name)
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="copyMapCatalogBody"></param>
        /// <returns></returns>
        [Put("/v1.0/user_copymap_catalogs/{catalog_id}/name")]
        IObservable<BaseEntry<CopyMapCategoryItem>> ModifyCopyMapCatalog([Path("catalog_id")]string catalogId,
            [Body] CopyMapCatalogBody copyMapCatalogBody);

        /// <summary>
        /// 根据分组名称获取分组名称 (GET /v1.0/user_copymap_catalogs/{catalog_id}/new_name?name={name})
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="copyMapCatalogName"></param>
        /// <returns></returns>
        [Get("/v1.0/user_copymap_catalogs/{catalog_id}/new_name")]
        IObservable<NewCopyMapCatalogItem> GetNewCopyMapCatalogName([Path("catalog_id")]string catalogId,
            [Query("name")] string copyMapCatalogName);
        /// <summary>
        /// 删除分组 (DELETE /v1.0/user_copymap_catalogs/{catalog_id})
        /// </summary>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        [Delete("/v1.0/user_copymap_catalogs/{catalog_id}")]
        IObservable<BaseEntry<CopyMapCategoryItem>> DelCopyMapCatalog([Path("catalog_id")]string catalogId);
        /// <summary>
        /// 获取拷贝地图上传信息 (GET /v1.0/user_copymaps/upload_info?copymap_id={copymap_id})
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <returns></returns>
        [Get("/v1.0/user_copymaps/upload_info")]
        IObservable<UpLoadInfoItem> GetCopyMapUpLoadInfo([Query("copymap_id")] string copyMapId);
        /// <summary>
        /// 创建拷贝地图 (POST /v1.0/user_copymap_catalogs/{catalog_id}/copymaps)
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        [Post("/v1.0/user_copymap_catalogs/{catalog_id}/copymaps")]
        IObservable<CreateCopyMapItem> CreateCopyMapByCatalogId([Path("catalog_id")] string copyMapId, [Body] CreateCopyMapBody createCopyMapBody);
        /// <summary>
        /// 创建拷贝地图 (POST /v1.0/user_copymaps)
        /// </summary>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        [Post("/v1.0/user_copymaps")]
        IObservable<CreateCopyMapItem> CreateCopyMap([Body] CreateCopyMapBody createCopyMapBody);
        /// <summary>
        /// 获取某一分类下 copyMap列表 (GET /v1.0/user_copymap_catalogs/{catalog_id}/copymaps)
        /// </summary>
        /// <param name="catalogId"></param>
        /// <param name="words"></param>
        /// <param name="page"></param>
        /// <param name="size"></param>
        /// <param name="sorts"></param>
        /// <returns></returns>
        [Get("/v1.0/user_copymap_catalogs/{catalog_id}/copymaps")]
        IObservable<BaseEntry<CopyMapItemInfo>> GetCopyMapListByCatalog([Path("catalog_id")]string catalogId,
            [Query("words")] string words, [Query("page")] string page, [Query("size")] string size,
            [Query("sorts")]string sorts);
        /// <summary>
        /// 获取拷贝地图详情 (GET /v1.0/user_copymaps/{copymap_id})
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <returns></returns>
        [Get("/v1.0/user_copymaps/{copymap_id}")]
        IObservable<CopyMapItemInfo> GetCopyMapInfo([Path("copymap_id")]string copyMapId);
        /// <summary>
        ///修改title (/v1.0/user_copymaps/{copymap_id}/title)
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapTitleBody"></param>
        /// <returns></returns>
        [Put("/v1.0/user_copymaps/{copymap_id}/title")]
        IObservable<string> ModifyCopyMapName([Path("copymap_id")]string copyMapId,
            [Body] CopyMapTitleBody copyMapTitleBody);
        /// <summary>
        ///修改更多信息 (/v1.0/user_copymaps/{copymap_id}/description)
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapDesBody"></param>
        /// <returns></returns>
        [Put("/v1.0/user_copymaps/{copymap_id}/description")]
        IObservable<string> ModifyCopyMapDes([Path("copymap_id")]string copyMapId,
            [Body] CopymapDesBody copyMapDesBody);
        /// <summary>
        ///修改封面 (/v1.0/user_copymaps/{copymap_id}/cover)
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="copyMapCoverBody"></param>
        /// <returns></returns>
        [Put("/v1.0/user_copymaps/{copymap_id}/cover")]
        IObservable<string> ModifyCopyMapCover([Path("copymap_id")]string copyMapId,
            [Body] CopyMapCoverBody copyMapCoverBody);
        /// <summary>
        ///移动拷贝地图到新分组 (/v1.0/user_copymaps/change_catalog?copymap_ids={copymap_ids})
        /// </summary>
        /// <param name="copyMapIds"></param>
        /// <param name="targetCatalogBody"></param>
        /// <returns></returns>
        [Put("/v1.0/user_copymaps/change_catalog")]
        IObservable<string> MoveCopyMapTNewCatalog([Query("copymap_ids")] string copyMapIds,
            [Body] TargetCatalogBody targetCatalogBody);
        /// <summary>
        ///创建最新加工后的拷贝地图 (/v1.0/user_copymaps/{copymap_id}/new_version)
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="createCopyMapBody"></param>
        /// <returns></returns>
        [Post("/v1.0/user_copymaps/{copymap_id}/new_version")]
        IObservable<CreateCopyMapItem> CreateCopyMapNewVersion([Path("copymap_id")]string copyMapId,
            [Body] CreateCopyMapBody createCopyMapBody);
        /// <summary>
        /// 获取地图包下载地址(GET /v1.0/user_copymaps/{copymap_id}/download_info?uid={uid})
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [Get("/v1.0/user_copymaps/{copymap_id}/download_info?uid={uid}")]
        IObservable<UrlResponseItem> GetCopyMapDownLoadUrl([Path("copymap_id")]string copyMapId,[Path("uid")]string userId);
        /// <summary>
        /// 批量删除拷贝地图(Delete /v1.0/user_copymaps?copymap_ids={copymap_ids})
        /// </summary>
        /// <param name="copyMapIds"></param>
        /// <returns></returns>
        [Delete("/v1.0/user_copymaps")]
        IObservable<string> DelCopyMapIds([Query("copymap_ids")] string copyMapIds);
        /// <summary>
        /// 更新拷贝地图创作者(PUT /v1.0/user_copymaps/{copymap_id}/author)
        /// </summary>
        /// <param name="copyMapId"></param>
        /// <param name="author"></param>
        /// <returns></returns>
        [Put("/v1.0/user_copymaps/{copymap_id}/author")]
        IObservable<string> ModifyCopyMapAuthor([Path("copymap_id")]string copyMapId,
            [Body] CopyMapAuthorItem author);

        /// <summary>
        /// 拷贝地图联想词接口(GET /v1.0/online_opuses/hot_word/default)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/online_opuses/hot_word/default")]
        IObservable<KeywordResponse> GetDefaultKeyWord([Query("days_before")] string daysBefore, [Query("min_cnt")] string minCnt);

        /// <summary>
        /// 拷贝地图联想词接口(GET /v1.0/online_opuses/hot_word/list)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/online_opuses/hot_word/list")]
        IObservable<List<string>> GetHotSearchList([Query("days_before")] string daysBefore, [Query("max_return_number")] string maxReturnNum);

        /// <summary>
        /// 拷贝地图联想词接口(GET /v1.0/online_opuses/hot_word/match)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/online_opuses/hot_word/match")]
        IObservable<List<string>> GetAssociateContent([Query("keyword")] string keyword, [Query("max_return_number")] string maxReturnNum);

        /// <summary>
        /// 拷贝地图分享(POST /v1.0/resource_sharing/{resource_id})
        /// </summary>
        /// <returns></returns>
        [Post("/v1.0/resource_sharing/{resource_id}")]
        IObservable<CopyMapShareItem> GetCopyMapShareId([Path("resource_id")] string resourceId, 
            [Body] CopyMapShareBody copyMapShareBody);

    }
}
