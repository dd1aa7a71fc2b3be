/*
 * Implements IPersonalApi as a Unity component over ApiRestAdapter. It covers a personal
 * repository of catalog nodes and the resources filed under them: listing, creating, renaming,
 * moving and deleting both, plus apply, collect, URL and upload-info calls. Each method passes its
 * path, query and body arguments in declared order to SendRequest and casts the result to the
 * interface's observable type. GetInterfaceType ties the adapter to IPersonalApi, SetBaseUrl takes
 * the general server host, and Awake publishes the static Instance before the adapter's own setup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Lobby;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using ResClassify.Scripts.Adapter;
using UnityEngine;
using ResClassify.Scripts.Api;
using static ResClassify.Scripts.Bean.Personal.PersonalRepBean;

namespace ResClassify.Scripts.Service
{
    public class PersonalApiService : ApiRestAdapter, IPersonalApi
    {
        public static PersonalApiService Instance;
        /// <summary>
        /// This field is public here, unlike the private field in GameLobbyApiService, and receives
        /// a new converter on every SetBaseUrl call.
        /// </summary>
        public Converter convert;

        /// <summary>
        /// Instance is assigned before base.Awake, so it is already set even if the adapter setup
        /// throws. The host is set only after that setup.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IPersonalApi);
        }

        /// <summary>
        /// Has no empty-host check, unlike ResClassifyBaseService, so an empty host value is stored
        /// without any log.
        /// </summary>
        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            convert = new DefalutConvert();
        }

        /// <summary>
        /// Sends the resource_id path segment first and the request body second, the same shape as
        /// CollectPersonalRes.
        /// </summary>
        public IObservable<PersonalResApplyResResponse> ApplyPersonalRes([Path("resource_id")]string resId, [Body]PersonalResApplyResRequest request)
        {
            return SendRequest<PersonalResApplyResResponse>(resId, request) as IObservable<PersonalResApplyResResponse>;
        }

        public IObservable<PersonalResCollectResponse> CollectPersonalRes([Path("resource_id")] string resId, [Body] PersonalResCollectRequest request)
        {
            return SendRequest<PersonalResCollectResponse>(resId, request) as IObservable<PersonalResCollectResponse>;
        }

        /// <summary>
        /// Works like CollectPersonalRes but has no resource path segment and returns a plain
        /// string.
        /// </summary>
        public IObservable<string> CollectRepPersonalRes([Body] PersonalResCollectRequest request)
        {
            return SendRequest<string>(request) as IObservable<string>;
        }

        public IObservable<PersonalRepNodeInfo> CreatePersonalRepNode([Body] PersonalRepCreateRequest request)
        {
            return SendRequest<PersonalRepNodeInfo>( request) as IObservable<PersonalRepNodeInfo>;
        }

        /// <summary>
        /// nodeId fills catalog_id, so the new resource is created under that catalog node.
        /// </summary>
        public IObservable<PersonalResCreateResponse> CreatePersonalRes([Path("catalog_id")]string nodeId, [Body]PersonalResCreateRequest request)
        {
            return SendRequest<PersonalResCreateResponse>(nodeId, request) as IObservable<PersonalResCreateResponse>;
        }

        /// <summary>
        /// Only the node id is sent, as the catalog_id path segment.
        /// </summary>
        public IObservable<string> DelPersonalRepNode([Path("catalog_id")] string nodeId)
        {
            return SendRequest<string>(nodeId) as IObservable<string>;
        }

        public IObservable<string> DelPersonalRes([Path("resource_id")] string resId)
        {
            return SendRequest<string>(resId) as IObservable<string>;
        }

        public IObservable<TransUploadResult> GetAbUploadStatus([Path("resource_id")] string resId)
        {
            return SendRequest<TransUploadResult>(resId) as IObservable<TransUploadResult>;
        }

        /// <summary>
        /// Takes no arguments, so SendRequest is called with an empty argument list.
        /// </summary>
        public IObservable<List<PersonalRepNodeInfo>> GetPersonalRepNodeList()
        {
            return SendRequest<List<PersonalRepNodeInfo>>() as IObservable<List<PersonalRepNodeInfo>>;
        }

        /// <summary>
        /// page and size are long here, whereas the lobby listings use int. Arguments go out as
        /// node, page, size, sort.
        /// </summary>
        public IObservable<BaseEntry<PersonalResListResponse>> GetPersonalResList([Path("catalog_id")]string nodeId, [Query("page")] long page, [Query("size")] long size, [Query("sorts")] string sort)
        {
            return SendRequest<BaseEntry<PersonalResListResponse>>(nodeId, page, size, sort) as IObservable<BaseEntry<PersonalResListResponse>>;
        }

        /// <summary>
        /// Both values are query parameters, sent format first and resource second.
        /// </summary>
        public IObservable<PersonalResUploadInfo> GetPersonalResUploadInfo([Query("format_type")] string formatType, [Query("resource_id")] string resId)
        {
            return SendRequest<PersonalResUploadInfo>(formatType, resId) as IObservable<PersonalResUploadInfo>;
        }

        public IObservable<PersonalResUrlResponse> GetPersonalResUrl([Path("resource_id")] string resId, [Query("uid")] string uid)
        {
            return SendRequest<PersonalResUrlResponse>(resId, uid) as IObservable<PersonalResUrlResponse>;
        }

        public IObservable<string> MovePersonalRes([Path("resource_id")] string resId, [Body] PersonalResMoveRequest request)
        {
            return SendRequest<string>(resId, request) as IObservable<string>;
        }

        /// <summary>
        /// Reuses PersonalRepCreateRequest as the body for renaming an existing node.
        /// </summary>
        public IObservable<string> RenamePersonalRepNode([Path("catalog_id")] string nodeId, [Body] PersonalRepCreateRequest request)
        {
            return SendRequest<string>(nodeId, request) as IObservable<string>;
        }

        public IObservable<string> RenamePersonalRes([Path("resource_id")] string resId, [Body] PersonalResRenameRequest request)
        {
            return SendRequest<string>(resId, request) as IObservable<string>;
        }

        public IObservable<string> UpdatePersonalResInfo([Path("resource_id")] string resId, [Body] PersonalResUpdateInfoRequest request)
        {
            return SendRequest<string>(resId, request) as IObservable<string>;
        }
    }
}
