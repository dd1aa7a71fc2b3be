using System;
using System.Collections.Generic;
using Retrofit.Methods;
using Retrofit.Parameters;
using ResClassify.Scripts.Bean;
using UniRx;
using static ResClassify.Scripts.Bean.Personal.PersonalRepBean;
namespace ResClassify.Scripts.Api
{
    /// <summary>
    ///个人空间 API
    /// </summary>
    public interface IPersonalApi
    {
        /// <summary>
        /// 创建节点(POST /v1.0/user_store_catalogs)
        /// </summary>
        /// <param name="request">节点创建请求</param>
        /// <returns></returns>
        [Post("/v1.0/user_store_catalogs")]
        IObservable<PersonalRepNodeInfo> CreatePersonalRepNode([Body] PersonalRepCreateRequest request);

        /// <summary>
        /// 获取节点列表(GET /v1.0/user_store_catalogs)
        /// </summary>
        /// <returns></returns>
        [Get("/v1.0/user_store_catalogs")]
        IObservable<List<PersonalRepNodeInfo>> GetPersonalRepNodeList();

        /// <summary>
        /// 修改节点(PUT /v1.0/user_store_catalogs/{catalog_id}/name)
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="request">节点修改请求</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_catalogs/{catalog_id}/name")]
        IObservable<string> RenamePersonalRepNode([Path("catalog_id")] string nodeId, [Body] PersonalRepCreateRequest request);

        /// <summary>
        /// 删除节点(DELETE /v1.0/user_store_catalogs/{catalog_id})
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <returns></returns>
        [Delete("/v1.0/user_store_catalogs/{catalog_id}")]
        IObservable<string> DelPersonalRepNode([Path("catalog_id")] string nodeId);
        
        /// <summary>
        /// 上传文件-获取上传地址(GET /v1.0/user_store_resources/upload_info)
        /// </summary>
        /// <param name="formatType">文件类型</param>
        /// <param name="resId">资源ID</param>
        /// <returns></returns>
        [Get("/v1.0/user_store_resources/upload_info")]
        IObservable<PersonalResUploadInfo> GetPersonalResUploadInfo([Query("format_type")] string formatType, [Query("resource_id")] string resId);

        /// <summary>
        /// 上传文件-新建资源(POST /v1.0/user_store_catalogs/{catalog_id}/resources)
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="request">资源创建请求</param>
        /// <returns></returns>
        [Post("/v1.0/user_store_catalogs/{catalog_id}/resources")]
        IObservable<PersonalResCreateResponse> CreatePersonalRes([Path("catalog_id")] string nodeId, [Body] PersonalResCreateRequest request);

        /// <summary>
        /// 获取资源列表(GET /v1.0/user_store_catalogs/{catalog_id}/resources)
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="page">页码</param>
        /// <param name="size">个数</param>
        /// <returns></returns>
        [Get("/v1.0/user_store_catalogs/{catalog_id}/resources")]
        IObservable<BaseEntry<PersonalResListResponse>> GetPersonalResList([Path("catalog_id")] string nodeId, [Query("page")] long page,[Query("size")] long size,[Query("sorts")] string sort);

        /// <summary>
        /// 资源重命名(PUT /v1.0/user_store_resources/{resource_id}/title)
        /// </summary>
        /// <param name="resId">资源Id</param>
        /// <param name="request">重命名请求</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_resources/{resource_id}/title")]
        IObservable<string> RenamePersonalRes([Path("resource_id")] string resId,[Body] PersonalResRenameRequest request);

        /// <summary>
        /// 更新资源信息(PUT /v1.0/user_store_resources/{resource_id}/info)
        /// </summary>
        /// <param name="resId">资源Id</param>
        /// <param name="request">请求体</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_resources/{resource_id}/info")]
        IObservable<string> UpdatePersonalResInfo([Path("resource_id")] string resId, [Body] PersonalResUpdateInfoRequest request);

        /// <summary>
        /// 获取资源下载链接(GET /v1.0/user_store_resources/{resource_id}/download_info)
        /// </summary>
        /// <param name="resId">资源Id</param>
        /// <param name="uid">用户id</param>
        /// <returns></returns>
        [Get("/v1.0/user_store_resources/{resource_id}/download_info")]
        IObservable<PersonalResUrlResponse> GetPersonalResUrl([Path("resource_id")] string resId,[Query("uid")] string uid);
        
        
        /// <summary>
        /// 移动资源(PUT /v1.0/user_store_resources/{resource_id}/catalog)
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="request">移动资源请求</param>
        /// <returns></returns>
        [Put("/v1.0/user_store_resources/{resource_id}/catalog")]
        IObservable<string> MovePersonalRes([Path("resource_id")] string resId, [Body] PersonalResMoveRequest request);
        
        /// <summary>
        /// 删除资源(DELETE /v1.0/user_store_resources/{resource_id})
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        [Delete("/v1.0/user_store_resources/{resource_id}")]
        IObservable<string> DelPersonalRes([Path("resource_id")] string resId);
        
        /// <summary>
        /// 资源申请发布(POST /v1.0/user_store_resources/{resource_id}/public_store_resources)
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="request">市场申请发布请求</param>
        /// <returns></returns>
        [Post("/v1.0/user_store_resources/{resource_id}/public_store_resources")]
        IObservable<PersonalResApplyResResponse> ApplyPersonalRes([Path("resource_id")] string resId,[Body] PersonalResApplyResRequest request);
        
        /// <summary>
        /// 获取AB包上传结果(GET /v1.0/vr_translating/{resource_id}/status)
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        [Get("/v1.0/vr_translating/{resource_id}/status")]
        IObservable<TransUploadResult> GetAbUploadStatus([Path("resource_id")] string resId);
        
        /// <summary>
        /// 单个收藏市场行资源收藏(/v1.0/user_store_resources/collect/resource/{resource_id})
        /// </summary>
        /// <param name="resId"></param>
        /// <returns></returns>
        [Post("/v1.0/user_store_resources/collect/resource/{resource_id}")]
        IObservable<PersonalResCollectResponse> CollectPersonalRes([Path("resource_id")] string resId, [Body] PersonalResCollectRequest request);
        
        /// <summary>
        /// 批量收藏市场行资源收藏(/v1.0/user_store_resources/collect/resources)
        /// </summary>
        /// <returns></returns>
        [Post("/v1.0/user_store_resources/collect/resources")]
        IObservable<string> CollectRepPersonalRes([Body] PersonalResCollectRequest request);
    }
}
