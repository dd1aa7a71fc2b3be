/*
 * Implements ISchoolLibraryApi as a Unity component over ApiRestAdapter. It serves school-library
 * data: education and folder categories, a user's school and organizations, library resource
 * lists, upload info, submissions, and sharing a resource into a repository. Each method hands its
 * arguments in declared order to SendRequest and casts the result to the interface's observable
 * type. GetInterfaceType and SetBaseUrl bind the adapter to ISchoolLibraryApi and to the server
 * host. Awake sets the static Instance before the adapter's own setup.
 */
using System;
using System.Collections.Generic;
using HTTPClient;
using Newtonsoft.Json.Linq;
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.School;
using static ResClassify.Scripts.Bean.School.AuthorityRepBean;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{
    public class SchoolLibraryApiService : ApiRestAdapter, ISchoolLibraryApi
    {
        public static SchoolLibraryApiService Instance;
        public Converter convert;

        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(ISchoolLibraryApi);
        }

        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            convert = new DefalutConvert();
        }


        /// <summary>
        /// parentCode fills the parent_path query. GetSchoolLibraryCategories sends the same key
        /// but expects a different result type.
        /// </summary>
        public IObservable<List<EduCategoryInfo>> GeEduCategory([Query("parent_path")] string parentCode)
        {
            return SendRequest<List<EduCategoryInfo>>(parentCode) as IObservable<List<EduCategoryInfo>>;
        }

        public IObservable<List<CategoryInfo>> GeEduFolderCategory()
        {
            return SendRequest<List<CategoryInfo>>() as IObservable<List<CategoryInfo>>;
        }

        /// <summary>
        /// Takes the same user_id path segment as GetUserSchool but expects SchoolInfo instead of
        /// SchoolItem.
        /// </summary>
        public IObservable<SchoolInfo> GetSchoolInfo([Path("user_id")] string userId)
        {
            return SendRequest<SchoolInfo>(userId) as IObservable<SchoolInfo>;
        }
        public IObservable<List<SchoolLibraryCategoriesItem>> GetSchoolLibraryCategories([Query("parent_path")] string parentPath)
        {
            return SendRequest<List<SchoolLibraryCategoriesItem>>(parentPath) as IObservable<List<SchoolLibraryCategoriesItem>>;
        }
        public IObservable<AuthorityResResponseBean> CreateSchoolLibResInfo([Body] AuthorityUpLoadRequestBean authorityUpLoadRequestBean)
        {
            return SendRequest<AuthorityResResponseBean>(authorityUpLoadRequestBean) as IObservable<AuthorityResResponseBean>;
        }

        /// <summary>
        /// page and size are strings here, so callers convert numbers themselves. Values go out as
        /// school, type, page, size, words, pattern path.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetSchoolLibraryResList([Query("school_id")] string schoolId,
            [Query("type")] string type, [Query("page")] string page, [Query("size")] string size, [Query("words")] string words, [Query("pattern_path")] string patternPath)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(schoolId, type, page, size, words,patternPath) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }
        public IObservable<AuthorityUpLoadInfo> GetSchoolLibUpLoadInfo([Query("school_id")]string schoolId, [Query("format_type")] string formatType)
        {

            return SendRequest<AuthorityUpLoadInfo>(schoolId, formatType) as IObservable<AuthorityUpLoadInfo>;
           
        }


        /// <summary>
        /// Page and size lead the argument list here, and audit_status is sent as an int.
        /// </summary>
        public IObservable<BaseEntry<AuthorityRepResInfo>> GetSchoolResSubmitList([Query("page")] int page,
            [Query("size")] int size, [Query("school_id")] string schoolId,
          [Query("resource_type")] string resourceType, [Query("audit_status")] int auditStatus)
        {
            return
                SendRequest<BaseEntry<AuthorityRepResInfo>>(page, size, schoolId, resourceType, auditStatus) as
                    IObservable<BaseEntry<AuthorityRepResInfo>>;
        }

        /// <summary>
        /// Takes no arguments, so SendRequest is called with an empty argument list.
        /// </summary>
        public IObservable<List<OrganizationItem>> GetUserOrganizationList()
        {
            return SendRequest<List<OrganizationItem>>() as IObservable<List<OrganizationItem>>;
        }

        public IObservable<SchoolItem> GetUserSchool([Path("user_id")] string userId)
        {
           
            return SendRequest<SchoolItem>(userId) as IObservable<SchoolItem>;
        }

        /// <summary>
        /// category fills pattern_path and isAll fills all_resource_store as a string. Seven values
        /// reach SendRequest in this order.
        /// </summary>
        public IObservable<BaseEntry<AuthorityRepResInfo>> SearchAuthorityRepRes([Query("words")] string words,
            [Query("page")] long page, [Query("size")] long size, [Query("school_id")] string schoolId,
            [Query("type")] string type, [Query("pattern_path")] string category, [Query("all_resource_store")] string isAll)
        {
            return
                SendRequest<BaseEntry<AuthorityRepResInfo>>(words, page, size, schoolId, type, category,
                    isAll) as IObservable<BaseEntry<AuthorityRepResInfo>>;
        }

        /// <summary>
        /// Sends the resource_id path segment first and the ShareResInfo body second.
        /// </summary>
        public IObservable<string> ShareResToRep([Path("resource_id")] string resId, [Body] ShareResInfo resInfo)
        {
            return SendRequest<string>(resId, resInfo) as IObservable<string>;
        }
    }
}
