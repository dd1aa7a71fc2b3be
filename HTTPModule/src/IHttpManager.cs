using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;

namespace HTTPModule
{
    /// <summary>
    /// What the HTTP module offers: plain requests, uploads and downloads.
    /// </summary>
    public interface IHttpManager
    {
        NDHttpRequest SendRequest(Uri url, IDictionary param, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, List<Cookie> cookies);

        NDHttpRequest Upload(Uri url, IDictionary param, FileData fileData, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, OnNDUploadProgressDelegate progress, List<Cookie> cookies);

        NDHttpRequest Download(Uri url, IDictionary param, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, OnNDDownloadProgressDelegate progress, List<Cookie> cookies, bool isContinue = false, string savepath = "NDHttpTemp\\");
    }
}
