/*
 * Declares a Retrofit-style REST client for the school library service. Each method's attribute
 * supplies the HTTP verb and relative path, and its parameter attributes fill path segments, query
 * strings or the request body. Every call returns a UniRx IObservable of the parsed response.
 * Several paths are declared twice, once above and once in the authority-repository region, so one
 * response can be read into different bean types.
 */
using System;
using System.Collections.Generic;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.School;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Scripts.Api
{
    public interface ISchoolLibraryApi
    {
        /// <summary>
        /// Takes no parameters, so only the fixed path is sent.
        /// </summary>
        [Get("/v1.0/user/organization/dynamic/list")]
        IObservable<List<OrganizationItem>> GetUserOrganizationList();

        /// <summary>
        /// The same endpoint as GeEduCategory, but parsed into SchoolLibraryCategoriesItem.
        /// </summary>
        [Get("/v1.0/school_library/resource/categories")]
        IObservable<List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories([Query("parent_path")] string parentPath);

        /// <summary>
        /// userId replaces the {user_id} segment. The same request as GetSchoolInfo.
        /// </summary>
        [Get("/v1.0/school_library/user/{user_id}/school_info")]
        IObservable<SchoolItem> GetUserSchool([Path("user_id")] string userId);

        /// <summary>
        /// Paging arrives here as strings, while SearchAuthorityRepRes sends page and size to this
        /// path as longs and adds all_resource_store.
        /// </summary>
        [Get("/v1.0/school_library/resource/actions/query")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetSchoolLibraryResList([Query("school_id")] string schoolId,
            [Query("type")] string type, [Query("page")] string page, [Query("size")] string size
            , [Query("words")] string words, [Query("pattern_path")] string patternPath);

        #region 学校用权威资源库

        [Get("/v1.0/school_library/user/{user_id}/school_info")]
        IObservable<AuthorityRepBean.SchoolInfo> GetSchoolInfo([Path("user_id")] string userId);

        /// <summary>
        /// The argument is named parentCode but is sent as parent_path.
        /// </summary>
        [Get("/v1.0/school_library/resource/categories")]
        IObservable<List<AuthorityRepBean.EduCategoryInfo>> GeEduCategory([Query("parent_path")] string parentCode);

        [Get("/v1.0/school_library/resource/types")]
        IObservable<List<AuthorityRepBean.CategoryInfo>> GeEduFolderCategory();

        //上传学校库资源到权威库
        [Post("/v1.0/school_library/resource/{resource_id}/sharing")]
        IObservable<string> ShareResToRep([Path("resource_id")] string resId, [Body] AuthorityRepBean.ShareResInfo resInfo);

        //获取上传审核列表
        [Get("/v1.0/school_library/resource/audit_infos")]
        IObservable<BaseEntry<AuthorityRepBean.AuthorityRepResInfo>> GetSchoolResSubmitList([Query("page")] int page
            , [Query("size")] int size, [Query("school_id")] string schoolId, [Query("resource_type")] string resourceType
            , [Query("audit_status")] int auditStatus);

        //资源搜索接口
        [Get("/v1.0/school_library/resource/actions/query")]
        IObservable<BaseEntry<AuthorityRepBean.AuthorityRepResInfo>> SearchAuthorityRepRes(
            [Query("words")] string words
            , [Query("page")] long page, [Query("size")] long size, [Query("school_id")] string schoolId
            , [Query("type")] string type, [Query("pattern_path")] string category, [Query("all_resource_store")] string isAll);

        //获取创建权威资源库资源信息
        [Get("/v1.0/school_library/upload_info")]
        IObservable<AuthorityRepBean.AuthorityUpLoadInfo> GetSchoolLibUpLoadInfo([Query("school_id")] string schoolId
            , [Query("format_type")] string formatType);

        //创建资源信息 然后获取凭证 上传
        [Post("/v1.0/school_library/upload_resources")]
        IObservable<AuthorityRepBean.AuthorityResResponseBean> CreateSchoolLibResInfo([Body] AuthorityRepBean
            .AuthorityUpLoadRequestBean authorityUpLoadRequestBean);
        #endregion

    }
}
