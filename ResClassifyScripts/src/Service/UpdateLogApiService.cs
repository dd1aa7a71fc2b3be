/*
 * Update-log client component built the same way as the theme service: Awake publishes Instance,
 * runs the adapter's Awake, then takes baseUrl from ResInfoConfig and creates a DefalutConvert.
 */
using System;
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{
    public class UpdateLogApiService : ApiRestAdapter, IUpdateLogApi
    {
        public static UpdateLogApiService Instance;
        public Converter convert;

        private void Awake()
        {
            Instance = this;
            base.Awake();
            SetBaseUrl();
        }

        protected override Type GetInterfaceType()
        {
            return typeof(IUpdateLogApi);
        }

        protected override void SetBaseUrl()
        {
            this.baseUrl = ResInfoConfig.Instance.GetServerHost();
            convert = new DefalutConvert();
        }

        /// <summary>
        /// Sends version and file type as query values, in that order, and casts the result to an
        /// UpdateLogItem observable, which is null if the types differ.
        /// </summary>
        public IObservable<UpdateLogItem> GetUpdateLogLaw([Query("version")] string version, [Query("file_type")] string type)
        {
            return SendRequest<UpdateLogItem>(version, type) as IObservable<UpdateLogItem>;
        }
    }
}
