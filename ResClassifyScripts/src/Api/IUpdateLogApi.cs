/*
 * Declares one GET call that fetches a client version log, with the version and file type sent as
 * query parameters.
 */
using System;
using ResClassify.Scripts.Bean;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Scripts.Api
{
    public interface IUpdateLogApi
    {
		/// <summary>
        /// 获取最新版本日志
        /// </summary>
        [Get("/v1.0/client_version_logs")]
        IObservable<UpdateLogItem> GetUpdateLogLaw([Query("version")] string version, [Query("file_type")] string type);
    }
}
