using System;
using System.Collections.Generic;
using ResClassify.Scripts.Bean;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Scripts.Api
{
    /// <summary>
    /// 前台分类api
    /// </summary>
    public interface IFrontCategoryApi
    {
        /// <summary>
        /// 查询分类(GET /v1.0/front_end_categories/children)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/children")]
        IObservable<List<FrontCategoryItem>> GetFrontCategory([Query("tag_dimension_id")]string dimensionId,
            [Query("parent_tag_id")]string tagId);

        /// <summary>
        /// 查询分类(GET /v1.0/front_end_categories)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories")]
        IObservable<List<FrontCategoryItem>> GetFrontCategoryEntire([Query("tag_dimension_id")] string dimensionId,
            [Query("tag_id")] string tagId);

        /// <summary>
        /// 查询分类下资源(GET /v1.0/front_end_categories/resources)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/resources")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyList([Query("tag_dimension_id")]string dimensionId, [Query("tag_id")]string tagId,
            [Query("words")]string words, [Query("page")]int page, [Query("size")]int size,
            [Query("sorts")]string sorts);

        /// <summary>
        /// 查询分类下资源(GET /v1.0/front_end_categories/resources)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/resources")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyListNew([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId,
            [Query("words")] string words, [Query("page")] int page, [Query("size")] int size,
            [Query("sorts")] string sorts, [Query("projectid")] int id);

        /// <summary>
        /// 查询项目tag(GET /v1.0/tag_dimension_id/dynamic/list?group_code={group_code}&area={area})
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/tag_dimension_id/dynamic/list")]
        IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea([Query("group_code")]string groupCode, [Query("area")]string area);
        
        /// <summary>
        /// 查询项目tag(GET /v1.0/tag_dimension_id/dynamic/list?project_guid={project_guid})
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/tag_dimension_id/dynamic/list")]
        IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProjectId([Query("project_guid")]string projectId);

        /// <summary>
        /// 获取dynamic tagid(GET /v1.0/tag_dimension_id/dynamic)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/tag_dimension_id/dynamic")]
        IObservable<FrontCategoryTagItem> GetDimensionIdByProjectId([Query("project_guid")]string projectId, [Query("business_key")] string bussinessKey);

        /// <summary>
        /// 获取资源下载地址(GET /v1.0/online_opuses/{resource_id}/download_info)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/online_opuses/{resource_id}/download_info")]
        IObservable<FrontCategoryResUrl> GetResDownLoadUrl([Path("resource_id")]string resId, [Query("spec_category")]string category,
            [Query("spec_platform")]string platform);

        /// <summary>
        /// 获取资源下载地址新接口(GET /v1.0/front_end_categories/resources/{resource_id}/download_info)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/resources/{resource_id}/download_info")]
        IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl([Path("resource_id")] string resId, [Query("spec_category")] string category,
            [Query("spec_platform")] string platform);

        /// <summary>
        /// 获取资源详情(GET /v1.0/front_end_categories/resources/{resource_id})
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/resources/{resource_id}")]
        IObservable<FrontCategoryResItem> GetFrontCategoryResInfo([Path("resource_id")]string resId);

        /// <summary>
        /// 沙盘提示词列表(GET /v1.0/sand_table)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/sand_table")]
        IObservable<SandboxWordItem> GetSandboxWord([Query("words")]string words);
        
        /// <summary>
        /// 获取资源详情(GET /v1.0/online_opuses/{resource_id})
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/online_opuses/{resource_id}")]
        IObservable<FrontCategoryResItem> GetResDetail([Path("resource_id")] string resId);

        /// <summary>
        /// 获取关联资源(GET /v1.0/front_end_categories/resources/{resource_id}/relation_resources)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/resources/{resource_id}/relation_resources")]
        IObservable<List<FrontCategoryResItem>> GetRelationList([Path("resource_id")]string resId, [Query("format_type")]string formatType);

        /// <summary>
        /// 获取资源搜索(GET /v1.0/online_opuses/actions/query)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/online_opuses/actions/query")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail([Query("tag_dimension_id")]string dimensionId,
            [Query("tag_id")]string tagId,
            [Query("words")]string words, [Query("page")]int page, [Query("size")]int size, [Query("sorts")]string sorts);
        
        /// <summary>
        /// 获取个人成果资源(GET /v1.0/front_end_categories/user_resources)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/front_end_categories/user_resources")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalCategoryList(
            [Query("creator_id")] string creatorId, [Query("project_id")] string projectId, [Query("page")] int page, [Query("size")] int size);
    }
}
