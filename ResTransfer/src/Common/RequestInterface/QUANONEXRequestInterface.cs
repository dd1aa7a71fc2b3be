using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using ResTransfer.HttpClient.QUANONEXHttpClient;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源服务接口：GET requests to Host answered as JSON. Without a host, or on a failed request,
    /// the callback gets null.
    /// </summary>
    public static class QUANONEXRequestInterface
    {
        public static string Host = string.Empty;

        public static void UploadRequest(string uuid, string userId, string coverage, bool renew, Action<UploadResponceBody> finished)
        {
            finished(Get<UploadResponceBody>(string.Format("/v0.1/{0}/uploadurl?uid={1}&coverage={2}&renew={3}",
                Uri.EscapeDataString(uuid), Uri.EscapeDataString(userId), Uri.EscapeDataString(coverage), renew.ToString().ToLower())));
        }

        public static void GetResRelations(string resourceId, string offset, string limit, string coverage, string prop, Action<ResListInfoData> finished)
        {
            ResListBody body = Get<ResListBody>(string.Format("/v0.1/{0}/relations?limit=({1},{2})&coverage={3}&prop={4}",
                Uri.EscapeDataString(resourceId), offset, limit, Uri.EscapeDataString(coverage), Uri.EscapeDataString(prop)));
            finished(ResourceApi.Instance.ChageToResListData(body));
        }

        public static void GetResCategory(string type, string categoryId, string offset, string limit, string words, Action<CategoryInfoData> finished)
        {
            ResCategoryBody body = Get<ResCategoryBody>(string.Format("/v0.1/categories/{0}/{1}?limit=({2},{3})&words={4}",
                Uri.EscapeDataString(type), Uri.EscapeDataString(categoryId), offset, limit, Uri.EscapeDataString(words)));
            finished(ResourceApi.Instance.ChageToCategoryData(body));
        }

        private static T Get<T>(string path) where T : class
        {
            if (string.IsNullOrEmpty(Host))
            {
                return null;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Host.TrimEnd('/') + path);
                request.Method = "GET";
                request.Timeout = 180000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return null;
            }
        }
    }
}
