using System;
using System.Collections.Generic;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Adapter
{
    /// <summary>
    /// Unity component for the front-end category endpoints of the classify service; ResClassifyComponent
    /// adds it to "ServerObj", and its Awake makes it the Instance that ResClassifyData calls.
    /// </summary>
    public class FrontCategoryApiService : ApiRestAdapter, IFrontCategoryApi
    {
        public static FrontCategoryApiService Instance;

        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IFrontCategoryApi);
        }

        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetCsHost();
            if (String.IsNullOrEmpty(baseUrl))
            {
                Debug.LogError("CsHost ========== null !!!!  please check");
            }
        }

        public IObservable<List<FrontCategoryItem>> GetFrontCategory([Query("tag_dimension_id")] string dimensionId, [Query("parent_tag_id")] string tagId)
        {
            return SendRequest<List<FrontCategoryItem>>(dimensionId, tagId) as IObservable<List<FrontCategoryItem>>;
        }

        public IObservable<List<FrontCategoryItem>> GetFrontCategoryEntire([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId)
        {
            return SendRequest<List<FrontCategoryItem>>(dimensionId, tagId) as IObservable<List<FrontCategoryItem>>;
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyList([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId,
            [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetCategoryCopyListNew([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId,
            [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts, [Query("projectid")] int id)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts, id) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea([Query("group_code")] string groupCode, [Query("area")] string area)
        {
            return SendRequest<List<FrontCategoryTagItem>>(groupCode, area) as IObservable<List<FrontCategoryTagItem>>;
        }

        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProjectId([Query("project_guid")] string projectId)
        {
            return SendRequest<List<FrontCategoryTagItem>>(projectId) as IObservable<List<FrontCategoryTagItem>>;
        }

        public IObservable<FrontCategoryTagItem> GetDimensionIdByProjectId([Query("project_guid")] string projectId, [Query("business_key")] string bussinessKey)
        {
            return SendRequest<FrontCategoryTagItem>(projectId, bussinessKey) as IObservable<FrontCategoryTagItem>;
        }

        public IObservable<FrontCategoryResUrl> GetResDownLoadUrl([Path("resource_id")] string resId, [Query("spec_category")] string category, [Query("spec_platform")] string platform)
        {
            return SendRequest<FrontCategoryResUrl>(resId, category, platform) as IObservable<FrontCategoryResUrl>;
        }

        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl([Path("resource_id")] string resId, [Query("spec_category")] string category, [Query("spec_platform")] string platform)
        {
            return SendRequest<FrontCategoryResUrl>(resId, category, platform) as IObservable<FrontCategoryResUrl>;
        }

        public IObservable<FrontCategoryResItem> GetFrontCategoryResInfo([Path("resource_id")] string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId) as IObservable<FrontCategoryResItem>;
        }

        public IObservable<SandboxWordItem> GetSandboxWord([Query("words")] string words)
        {
            return SendRequest<SandboxWordItem>(words) as IObservable<SandboxWordItem>;
        }

        public IObservable<FrontCategoryResItem> GetResDetail([Path("resource_id")] string resId)
        {
            return SendRequest<FrontCategoryResItem>(resId) as IObservable<FrontCategoryResItem>;
        }

        public IObservable<List<FrontCategoryResItem>> GetRelationList([Path("resource_id")] string resId, [Query("format_type")] string formatType)
        {
            return SendRequest<List<FrontCategoryResItem>>(resId, formatType) as IObservable<List<FrontCategoryResItem>>;
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail([Query("tag_dimension_id")] string dimensionId, [Query("tag_id")] string tagId,
            [Query("words")] string words, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(dimensionId, tagId, words, page, size, sorts) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalCategoryList([Query("creator_id")] string creatorId, [Query("project_id")] string projectId,
            [Query("page")] int page, [Query("size")] int size)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(creatorId, projectId, page, size) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }
    }
}
