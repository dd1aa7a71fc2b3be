/*
 * Theme pack client component: each IThemeApi method hands its arguments to SendRequest from
 * ApiRestAdapter and casts the returned object to the declared observable type with as. Awake
 * publishes the component through the static Instance, then sets baseUrl from ResInfoConfig's
 * server host and creates the converter. Path, Query and Body attributes on the parameters mark
 * how each argument goes into the request, and the arguments reach SendRequest in the order they
 * are declared.
 */
using System;
using System.Collections.Generic;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Theme;
using ResClassify.Scripts.Adapter;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{
    public class ThemeApiService : ApiRestAdapter, IThemeApi
    {
        /// <summary>
        /// Set in Awake, so it stays null until this component has woken, and a second instance
        /// overwrites the first.
        /// </summary>
        public static ThemeApiService Instance;
        public Converter convert;

        /// <summary>
        /// Instance is assigned before base.Awake runs, and SetBaseUrl runs after it;
        /// ResInfoConfig.Instance has to be ready by then, because SetBaseUrl reads the host from
        /// it.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }

        /// <summary>
        /// Overrides the adapter's hook with IThemeApi, the interface this class implements.
        /// </summary>
        protected override Type GetInterfaceType()
        {
            return typeof(IThemeApi);
        }

        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            // A new DefalutConvert is created each time SetBaseUrl runs and is stored in the
            // public convert field.
            convert = new DefalutConvert();
        }

        public IObservable<ThemePackBean.ThemePackNodeInfo> CreateThemePackNode([Body] ThemePackBean.ThemePackCreateRequest request)
        {
            // If the object SendRequest returns is not that observable type, the as cast yields
            // null rather than throwing.
            return SendRequest<ThemePackBean.ThemePackNodeInfo>(request) as IObservable<ThemePackBean.ThemePackNodeInfo>;
        }

        /// <summary>
        /// Reuses ThemePackCreateRequest as the body, so a rename sends the same name key as
        /// creation.
        /// </summary>
        public IObservable<string> RenameThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackBean.ThemePackCreateRequest request)
        {
            return SendRequest<string>(themePackNodeId, request) as IObservable<string>;
        }

        public IObservable<string> DelThemePackNode([Path("theme_package_id")] string themePackNodeId)
        {
            return SendRequest<string>(themePackNodeId) as IObservable<string>;
        }

        public IObservable<List<ThemePackBean.ThemePackNodeInfo>> GetThemePackNodeList()
        {
            return SendRequest<List<ThemePackBean.ThemePackNodeInfo>>() as IObservable<List<ThemePackBean.ThemePackNodeInfo>>;
        }

        public IObservable<string> StickThemePackNode([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackBean.ThemePackStickRequest request)
        {
            return SendRequest<string>(themePackNodeId, request) as IObservable<string>;
        }

        public IObservable<string> AddThemePackResources([Body] ThemePackBean.ThemePackAddResRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        public IObservable<string> CollectThemePackResources([Body] ThemePackBean.ThemePackCollectResRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        public IObservable<string> DelThemePackResources([Path("theme_package_id")] string themePackNodeId, [Path("resource_id")] string resId)
        {
            return SendRequest<string>(themePackNodeId, resId) as IObservable<string>;
        }

        /// <summary>
        /// Arguments go in declared order: pack id, words, page, size, sorts; page and size are
        /// long here, unlike the int page and size in FrontCategoryResFliter.
        /// </summary>
        public IObservable<BaseEntry<ThemePackBean.ThemePackResListResponse>> GetThemePackResList([Path("theme_package_id")] string themePackNodeId, [Query("words")] string words, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort)
        {
            return SendRequest<BaseEntry<ThemePackBean.ThemePackResListResponse>>(themePackNodeId, words, page, size, sort) as
                IObservable<BaseEntry<ThemePackBean.ThemePackResListResponse>>;
        }

        public IObservable<string> ChangeThemePackIcon([Body] ThemePackBean.ThemePackChangeIconRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        public IObservable<List<ThemePackBean.ThemePackCheckResResponse>> ThemeResCheckAdded([Path("theme_package_id")] string themePackNodeId, [Body] ThemePackBean.ThemePackCheckResRequest request)
        {
            // The pack id travels as a path value while the resource ids go in the body.
            return SendRequest<List<ThemePackBean.ThemePackCheckResResponse>>(themePackNodeId, request) as IObservable<List<ThemePackBean.ThemePackCheckResResponse>>;
        }

        public IObservable<List<string>> ThemeResGetAllResInfo([Path("theme_package_id")] string themePackNodeId)
        {
            return SendRequest<List<string>>(themePackNodeId) as IObservable<List<string>>;
        }
    }
}
