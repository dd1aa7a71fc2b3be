using System;
using System.Collections.Generic;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Theme;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Scripts.Api
{
    /// <summary>
    /// 主题包接口
    /// </summary>
    public interface IThemeApi
    {
        /// <summary>
        /// 创建资源包节点
        /// </summary>
        [Post("/v1.0/theme_packages")]
        IObservable<ThemePackBean.ThemePackNodeInfo> CreateThemePackNode([Body] ThemePackBean.ThemePackCreateRequest request);

        /// <summary>
        /// 重命名主题包节点
        /// </summary>
        [Put("/v1.0/theme_packages/{theme_package_id}/name")]
        IObservable<string> RenameThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackBean.ThemePackCreateRequest request);

        /// <summary>
        /// 删除主题包
        /// </summary>
        [Delete("/v1.0/theme_packages/{theme_package_id}")]
        IObservable<string> DelThemePackNode([Path("theme_package_id")] string themePackNodeId);

        /// <summary>
        /// 获取主题包目录
        /// </summary>
        [Get("/v1.0/theme_packages")]
        IObservable<List<ThemePackBean.ThemePackNodeInfo>> GetThemePackNodeList();

        /// <summary>
        /// 置顶资源包
        /// </summary>
        [Put("/v1.0/theme_packages/{theme_package_id}/sticky")]
        IObservable<string> StickThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackBean.ThemePackStickRequest request);
        /// <summary>
        /// 资源添加到主题包
        /// </summary>
        [Post("/v1.0/theme_packages/add/resources")]
        IObservable<string> AddThemePackResources([Body] ThemePackBean.ThemePackAddResRequest request);

        /// <summary>
        ///资源收藏到主题包
        /// </summary>
        [Post("/v1.0/theme_packages/collect/resources")]
        IObservable<string> CollectThemePackResources([Body] ThemePackBean.ThemePackCollectResRequest request);

        /// <summary>
        /// 删除主题包资源
        /// </summary>
        [Delete("/v1.0/theme_packages/{theme_package_id}/resources/{resource_id}")]
        IObservable<string> DelThemePackResources([Path("theme_package_id")] string themePackNodeId, [Path("resource_id")] string resId);

        /// <summary>
        /// 获取主题包资源
        /// </summary>
        [Get("/v1.0/theme_packages/{theme_package_id}/resources")]
        IObservable<BaseEntry<ThemePackBean.ThemePackResListResponse>> GetThemePackResList([Path("theme_package_id")] string themePackNodeId,
            [Query("words")] string words,[Query("page")] long page, [Query("size")] long size,[Query("sorts")] string sort);

        /// <summary>
        /// 修改主题包封面
        /// </summary>
        [Put("/v1.0/theme_packages/preview")]
        IObservable<string> ChangeThemePackIcon([Body] ThemePackBean.ThemePackChangeIconRequest request);

        /// <summary>
        /// 检查是否已添加到资源包
        /// </summary>
        [Post("/v1.0/theme_packages/{theme_package_id}/check/resources")]
        IObservable<List<ThemePackBean.ThemePackCheckResResponse>> ThemeResCheckAdded([Path("theme_package_id")] string themePackNodeId, 
            [Body] ThemePackBean.ThemePackCheckResRequest request);
        
        /// <summary>
        /// 获取资源包资源id
        /// </summary>
        [Get("/v1.0/theme_packages/{theme_package_id}/resource_ids")]
        IObservable<List<string>> ThemeResGetAllResInfo([Path("theme_package_id")] string themePackNodeId);
    }
}
