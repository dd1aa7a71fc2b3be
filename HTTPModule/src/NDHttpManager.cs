/*
 * Builds and sends HTTP requests through NDHttpRequest wrappers around BestHTTP, from one instance
 * that is created lazily and then shared. Each entry point picks a path by method. GET folds the
 * params into the URL query and sets Content-Length to 0, while the other methods add them as form
 * fields. Cookies are then copied onto the request, and the request is sent and returned so the
 * caller can watch or abort it. Download goes through inlineDownLoad, which also lifts both
 * timeouts and can leave sending to the caller. The dicts and States maps are also used by
 * NDHttpRequest to convert methods and states in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;

namespace HTTPModule
{
    //http模块发送请求的类
    public class NDHttpManager : IHttpManager
    {
        private static NDHttpManager m_instance;
        /// <summary>
        /// Created on the first read of Instance; every later read returns that same object.
        /// </summary>
        public static NDHttpManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new NDHttpManager();
                }
                return m_instance;
            }
        }
        /// <summary>
        /// Maps this module's method enum to the BestHTTP one. Every value used by the constructors
        /// must have an entry, or the indexer throws KeyNotFoundException.
        /// </summary>
        internal static Dictionary<HTTPMethods, BestHTTP.HTTPMethods> dicts = new Dictionary<HTTPMethods, BestHTTP.HTTPMethods>() {
            {HTTPMethods.Get,BestHTTP.HTTPMethods.Get},
            {HTTPMethods.Post,BestHTTP.HTTPMethods.Post},
            {HTTPMethods.Patch,BestHTTP.HTTPMethods.Patch},
            {HTTPMethods.Delete,BestHTTP.HTTPMethods.Delete},
            {HTTPMethods.Put,BestHTTP.HTTPMethods.Put},
            {HTTPMethods.Head,BestHTTP.HTTPMethods.Head},
        };

        /// <summary>
        /// Maps each module state to its BestHTTP counterpart. The State getter searches it by
        /// value.
        /// </summary>
        internal static Dictionary<HTTPRequestStates, BestHTTP.HTTPRequestStates> States = new Dictionary<HTTPRequestStates, BestHTTP.HTTPRequestStates>() {
            {HTTPRequestStates.Queued,BestHTTP.HTTPRequestStates.Queued},
            {HTTPRequestStates.TimedOut,BestHTTP.HTTPRequestStates.TimedOut},
            {HTTPRequestStates.Processing,BestHTTP.HTTPRequestStates.Processing},
            {HTTPRequestStates.Initial,BestHTTP.HTTPRequestStates.Initial},
            {HTTPRequestStates.Finished,BestHTTP.HTTPRequestStates.Finished},
            {HTTPRequestStates.Error,BestHTTP.HTTPRequestStates.Error},
            {HTTPRequestStates.ConnectionTimedOut,BestHTTP.HTTPRequestStates.ConnectionTimedOut},
            {HTTPRequestStates.Aborted,BestHTTP.HTTPRequestStates.Aborted},
        };

        /// <summary>
        /// GET puts the params into the query string. Other methods send them as form fields. Keys
        /// are appended as given and GET values are URL-encoded, and a null value throws on ToString.
        /// </summary>
        public NDHttpRequest SendRequest(Uri url, IDictionary param, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, List<Cookie> cookies)
        {
            // Each case below assigns this before the cookie step reads it.
            NDHttpRequest httprequest = null;

            switch (methodType)
            {
                case HTTPMethods.Get:
                    string _url = url.ToString();
                    if(param != null)
                    {
                        _url = url.ToString();
                        int i = 0;
                        // Each key is cast to string, so a dictionary with non-string keys throws
                        // InvalidCastException here.
                        foreach (string key in param.Keys)
                        {
                            // The first param starts with "?". This assumes the URL has no query
                            // yet.
                            string tag = i == 0 ? "?" : "&";
                            i++;
                            _url = _url + tag + key + "=" + Uri.EscapeDataString(param[key].ToString());
                        }
                    }
                    // The query string built above is parsed back into a Uri, so the request
                    // targets the extended URL, not the url argument.
                    httprequest = new NDHttpRequest(new Uri(_url), methodType, isKeepAlive, disableCache, callback);
                    // A GET carries no body here, so the header declares a zero length.
                    httprequest.SetHeader("Content-Length", "0");
                    break;
                case HTTPMethods.Post:
                case HTTPMethods.Put:
                case HTTPMethods.Delete:
                case HTTPMethods.Patch:
                case HTTPMethods.Head:
                    // The URL is used unchanged. Params reach the server only through AddField,
                    // and this applies to HEAD and DELETE as well.
                    httprequest = new NDHttpRequest(url, methodType, isKeepAlive, disableCache, callback);
                    if (param != null)
                    {
                        foreach (string key in param.Keys)
                        {
                            httprequest.AddField(key, param[key].ToString());
                        }
                    }
                    break;
            }
            // The cookies are copied, so later edits to the caller's list don't reach the request.
            // A null list gives no cookies.
            List<Cookie> list = new List<Cookie>();
            if (cookies != null)
            {
                foreach (Cookie item in cookies)
                {
                    list.Add(new Cookie(item.Name, item.Value, item.Path, item.Domain));
                }
            }
            // httprequest stays null if methodType has no case, and then this line throws.
            httprequest.Cookies = list;
            // The request is started before it is returned, so the caller gets an object that is
            // already in flight.
            httprequest.Send();
            return httprequest;
        }
        /// <summary>
        /// Works like SendRequest, but non-GET methods use the upload-progress constructor and can
        /// attach a file. A GET ignores both fileData and progress.
        /// </summary>
        public NDHttpRequest Upload(Uri url, IDictionary param, FileData fileData, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, OnNDUploadProgressDelegate progress, List<Cookie> cookies)
        {
            NDHttpRequest httprequest = null;
            switch (methodType)
            {
                case HTTPMethods.Get:
                    string _url = url.ToString();
                    if (param != null)
                    {
                        _url = url.ToString();
                        int i = 0;
                        foreach (string key in param.Keys)
                        {
                            string tag = i == 0 ? "?" : "&";
                            i++;
                            _url = _url + tag + key + "=" + Uri.EscapeDataString(param[key].ToString());
                        }
                    }
                    httprequest = new NDHttpRequest(new Uri(_url), methodType, isKeepAlive, disableCache, callback);
                    httprequest.SetHeader("Content-Length", "0");
                    break;
                case HTTPMethods.Post:
                case HTTPMethods.Put:
                case HTTPMethods.Delete:
                case HTTPMethods.Patch:
                case HTTPMethods.Head:
                    // This constructor hooks OnUploadProgress, so progress reports the bytes sent
                    // and the total upload length.
                    httprequest = new NDHttpRequest(url, methodType, isKeepAlive, disableCache, callback, progress);
                    if (param != null)
                    {
                        foreach (string key in param.Keys)
                        {
                            httprequest.AddField(key, param[key].ToString());
                        }
                    }
                    // The whole file is read into memory and sent as multipart binary data under
                    // fileData.Key. A missing file is skipped without any error.
                    if (fileData != null && File.Exists(fileData.FilePath))
                    {
                        Stream fs = new FileStream(fileData.FilePath, FileMode.Open);
                        byte[] bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, bytes.Length);
                        fs.Close();
                        // Only the file name part goes into the form, so "dir\\img.png" is sent as
                        // "img.png".
                        httprequest.AddBinaryData(fileData.Key, bytes, Path.GetFileName(fileData.FilePath));
                    }

                    break;
            }

            // This is the same cookie copy as in SendRequest, and a null list gives no cookies.
            List<Cookie> list = new List<Cookie>();
            if (cookies != null)
            {
                foreach (Cookie item in cookies)
                {
                    list.Add(new Cookie(item.Name, item.Value, item.Path, item.Domain));
                }
            }
            httprequest.Cookies = list;
            httprequest.Send();
            return httprequest;
        }
        /// <summary>
        /// Passes no realfile and keeps thread mode off, so the request is always sent. Without
        /// isContinue, the body reaches only the callback's response. With isContinue, it stays in
        /// the cache file under savepath.
        /// </summary>
        public NDHttpRequest Download(Uri url, IDictionary param, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, OnNDDownloadProgressDelegate progress, List<Cookie> cookies, bool isContinue = false, string savepath = "NDHttpTemp\\")
        {
            return inlineDownLoad(url, param, methodType, isKeepAlive, disableCache, callback, progress, cookies, isContinue, savepath);
        }

        /// <summary>
        /// realfile and isThreadMode can only be set through this internal entry.
        /// </summary>
        internal NDHttpRequest inlineDownLoad(Uri url, IDictionary param, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, OnNDDownloadProgressDelegate progress, List<Cookie> cookies, bool isContinue = false, string savepath = "NDHttpTemp\\",string realfile = null,bool isThreadMode = false)
        {
            NDHttpRequest httprequest = null;
            switch (methodType)
            {
                case HTTPMethods.Get:
                    // Without params, OriginalString keeps the URL exactly as the caller wrote it.
                    // With params, ToString is used as the base instead.
                    string _url = url.OriginalString;
                    if (param != null)
                    {
                        _url = url.ToString();
                        int i = 0;
                        foreach (string key in param.Keys)
                        {
                            string tag = i == 0 ? "?" : "&";
                            i++;
                            _url = _url + tag + key + "=" + Uri.EscapeDataString(param[key].ToString());
                        }
                    }
                    // Uses the download constructor. It combines savepath with an MD5 file name
                    // through Path.Combine, so the trailing backslash in the default savepath
                    // doesn't matter.
                    httprequest = new NDHttpRequest(new Uri(_url), methodType, isKeepAlive, disableCache, callback, progress, isContinue, savepath,realfile);
                    // Both timeouts are unlimited, so long downloads aren't cut off.
                    httprequest.TimeOut = TimeSpan.MaxValue;
                    httprequest.ConnectTimeOut = TimeSpan.MaxValue;
                    httprequest.SetHeader("Content-Length", "0");
                    break;
                case HTTPMethods.Post:
                case HTTPMethods.Put:
                case HTTPMethods.Delete:
                case HTTPMethods.Patch:
                case HTTPMethods.Head:
                    // Non-GET downloads keep the url as given, set the same unlimited timeouts,
                    // and then add the params as form fields.
                    httprequest = new NDHttpRequest(url, methodType, isKeepAlive, disableCache, callback, progress, isContinue, savepath, realfile);
                    httprequest.TimeOut = TimeSpan.MaxValue;
                    httprequest.ConnectTimeOut = TimeSpan.MaxValue;
                    if (param != null)
                    {
                        foreach (string key in param.Keys)
                        {
                            httprequest.AddField(key, param[key].ToString());
                        }
                    }
                    break;
            }
            List<Cookie> list = new List<Cookie>();
            if (cookies != null)
            {
                foreach (Cookie item in cookies)
                {
                    list.Add(new Cookie(item.Name, item.Value, item.Path, item.Domain));
                }
            }
            // Cookies are set before any send, whether the send happens below or is left to the
            // caller in thread mode.
            httprequest.Cookies = list;
            // In thread mode the request is only built here. The caller has to send it.
            if (!isThreadMode)
            {
                httprequest.Send();
            }
            // In thread mode the returned request has not been started yet.
            return httprequest;
        }


        /// <summary>
        /// Sends a request that was built elsewhere, such as one returned unsent in thread mode,
        /// and returns that same instance.
        /// </summary>
        public NDHttpRequest SendRequest(NDHttpRequest httprequest)
        {
            httprequest.Send();
            return httprequest;
        }

    }
}
