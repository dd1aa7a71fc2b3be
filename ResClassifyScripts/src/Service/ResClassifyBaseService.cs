/*
 * A generic base for services bound to an API interface T. It reports T as the adapter's interface
 * type and points requests at the server host. Awake runs the adapter setup first, then
 * SetBaseUrl.
 */
using System;
using Newtonsoft.Json.Linq;
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean.Lobby;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{
     public  class ResClassifyBaseService<T>:ApiRestAdapter
    {
        private Converter convert;

        public void Awake()
        {
            base.Awake();

            SetBaseUrl();
        }
        protected override Type GetInterfaceType()
        {
            return typeof(T);
        }
        /// <summary>
        /// An empty host is only logged. Execution continues, so baseUrl stays empty and the
        /// converter is still created.
        /// </summary>
        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetServerHost();
            if (String.IsNullOrEmpty(baseUrl))
            {
                Debug.LogError("BsHost ========== null !!!!  please check");
            }
            convert = new DefalutConvert();
        }
    }
}
