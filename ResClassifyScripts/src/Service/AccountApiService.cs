/*
 * Exposes account calls as observables. Logout, ModifyUserInfo, GetCommonSession and GetAvatar
 * forward their arguments to the inherited SendRequest and cast the result. GetInterfaceType gives
 * the base adapter IAccountApi. Awake reads the server host from ResInfoConfig, so the host must
 * be set before this component awakes. Avatar upload and file download wrap synchronous
 * UpLoadFileApi calls in Observable.Create.
 */
using System;
using System.IO;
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
    public class AccountApiService : ApiRestAdapter, IAccountApi
    {
        public static AccountApiService Instance;
        public Converter convert;
        /// <summary>
        /// Instance is published before base.Awake. The base URL and converter are set only after
        /// it returns.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }
        protected override Type GetInterfaceType()
        {
            return typeof(IAccountApi);
        }

        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            // UploadAvatar uses this converter to parse the upload reply.
            convert = new DefalutConvert();
        }

        public IObservable<string> Logout([PathAttribute("access_token")]string accessToken)
        {
            // The as-cast yields null if SendRequest returns an object of another type.
            return SendRequest<string>(accessToken) as IObservable<string>;
        }

        public IObservable<UserInfoBody> ModifyUserInfo([PathAttribute("user_id")]string userId, [BodyAttribute] UserInfoBody userInfoBody)
        {
            return SendRequest<UserInfoBody>(userId, userInfoBody) as IObservable<UserInfoBody>;
        }

        public IObservable<SetAvatarSessionInfo> GetCommonSession()
        {
            return SendRequest<SetAvatarSessionInfo>() as IObservable<SetAvatarSessionInfo>;
        }

        public IObservable<string> GetAvatar([PathAttribute("path")]string path)
        {
            return SendRequest<string>(path) as IObservable<string>;
        }

        public IObservable<UpLoadResponseInfo> UploadAvatar(FileInfo fileInfo, string sessionId, string distFilePath, UpLoadFileApi.UploadCallback upLoadCallBack = null)
        {
            // Each subscription performs its own blocking upload on the subscribing thread. A
            // missing file, session or destination emits null rather than an error, and so does an
            // empty reply.
            return Observable.Create<UpLoadResponseInfo>(x =>
            {
                try
                {

                    UpLoadResponseInfo upLoadResponseInfo = null;
                    if (fileInfo != null && !string.IsNullOrEmpty(sessionId) && !string.IsNullOrEmpty(distFilePath))
                    {
                        string jsonResult = UpLoadFileApi.Instance.UploadFile(fileInfo, distFilePath, sessionId, true, upLoadCallBack, null);
                        if (!string.IsNullOrEmpty(jsonResult))
                        {
                            upLoadResponseInfo = convert.FromBody<UpLoadResponseInfo>(jsonResult);
                        }
                    }
                    x.OnNext(upLoadResponseInfo);
                    x.OnCompleted();
                }
                catch (Exception ex)
                {
                    // The error goes to the subscriber and is also logged. OnCompleted is not
                    // called in this case.
                    x.OnError(ex);
                    Debug.LogErrorFormat(ex.Message);
                }
                // The work has already finished before this is returned, so disposing cancels
                // nothing.
                return Disposable.Empty;
            });
        }

        public IObservable<bool> DownloadFile(string url, string filePath)
        {
            // Emits false rather than an error when either argument is empty or DownloadFile
            // reports failure.
            return Observable.Create<bool>(x =>
            {
                try
                {
                    bool isSucceed = false;
                    if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(filePath))
                    {
                        isSucceed = UpLoadFileApi.Instance.DownloadFile(url, filePath);
                    }
                    x.OnNext(isSucceed);
                    x.OnCompleted();
                }
                catch (Exception ex)
                {
                    x.OnError(ex);
                    Debug.LogErrorFormat(ex.Message);
                }
                return Disposable.Empty;
            });
        }
    }
}
