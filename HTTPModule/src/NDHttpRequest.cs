/*
 * Wraps BestHTTP's HTTPRequest behind the module's IHttpRequest, so callers deal with
 * NDHttpRequest, NDHttpResponse and the module's enums instead of BestHTTP types; small
 * Credentials and HTTPProxy holders are defined alongside. Most members forward to the one wrapped
 * BestHTTP request, translating methods and states through NDHttpManager's lookup tables and
 * copying cookies and proxies between the two type families. Each BestHTTP callback is rewrapped:
 * the caller gets a fresh NDHttpRequest around the BestHTTP request and an NDHttpResponse that is
 * null when wrapping throws. One constructor adds resumable downloads: it streams the body into a
 * temp file named by the MD5 of the URI, requests only the bytes after those already saved, and
 * can place the finished body at a target path before the caller is called back. All of this is
 * wired up in the constructor, so Send is the only call needed afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using BestHTTP;
using System.Threading;
using System.Linq;
using BestHTTP.Decompression.Zlib;
using HTTPClient.Module;

namespace HTTPModule
{
    /// <summary>
    /// Immutable user name and password with an authentication type; the two-argument constructor
    /// leaves the type as AuthenticationTypes.Unknown.
    /// </summary>
    public sealed class Credentials
    {
        public AuthenticationTypes Type { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public Credentials(string userName, string password)
             : this(AuthenticationTypes.Unknown, userName, password)
        {

        }
        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }
    }
    /// <summary>
    /// Proxy settings holder; NDHttpRequest.Proxy carries only Address into and out of BestHTTP's
    /// own proxy class.
    /// </summary>
    public sealed class HTTPProxy
    {
        public Uri Address { get; set; }
        public Credentials Credentials { get; set; }
        public bool IsTransparent { get; set; }
        public bool SendWholeUri { get; set; }

        public HTTPProxy()
            : this(null, null, false)
        {
        }

        public HTTPProxy(Uri address)
            : this(address, null, false)
        {
        }

        public HTTPProxy(Uri address, Credentials credentials)
            : this(address, credentials, false)
        {
            // Only this constructor turns SendWholeUri on; it runs after the chained constructor,
            // which leaves it false.
            SendWholeUri = true;
        }

        public HTTPProxy(Uri address, Credentials credentials, bool isTransparent)
        {
            this.Address = address;
            this.Credentials = credentials;
            this.IsTransparent = isTransparent;
        }

    }

    public class NDHttpRequest: IHttpRequest, IEnumerator
    {
        /// <summary>
        /// The BestHTTP request that most members forward to. It is null in the wrapper the
        /// download constructor builds for callbacks until that wrapper's first callback assigns
        /// it.
        /// </summary>
        private BestHTTP.HTTPRequest request;
        private NDHttpResponse m_response;
        /// <summary>
        /// Write stream on the resume temp file, opened on the first streamed callback and closed
        /// and cleared when the body ends or the response fails. It is a field of the object being
        /// constructed, not of the wrapper handed to the callback.
        /// </summary>
        internal FileStream downloadCacheFile; 

        public NDHttpResponse response
        {
            get
            {
                // Wraps request.Response on first read; if wrapping throws (including when request
                // is null), the field stays null and every later read tries again.
                if (m_response == null)
                {
                    try
                    {
                        m_response = new NDHttpResponse(request.Response);
                    }
                    catch
                    {
                        m_response = null;
                    }
                }
                return m_response;
            }
        }
        /// <summary>
        /// The BestHTTP finished callback is rewrapped, so the caller receives a new NDHttpRequest
        /// around the same BestHTTP request rather than this object, and a response that is null
        /// when wrapping throws.
        /// </summary>
        public NDHttpRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback)
        {
            request = new BestHTTP.HTTPRequest(uri, NDHttpManager.dicts[methodType], isKeepAlive, disableCache, (BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp) =>
            {
                NDHttpRequest ndreq = new NDHttpRequest(req);
                NDHttpResponse ndresp = null;
                try
                {
                    ndresp = new NDHttpResponse(resp);
                }
                catch
                {
                    ndresp = null;
                }
                callback?.Invoke(ndreq, ndresp);
            });
        }
        /// <summary>
        /// Same as the previous constructor plus upload progress; every progress report also builds
        /// a new wrapper around the BestHTTP request.
        /// </summary>
        public NDHttpRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback, OnNDUploadProgressDelegate progress)
        {
            request = new BestHTTP.HTTPRequest(uri, NDHttpManager.dicts[methodType], isKeepAlive, disableCache, (BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp) =>
            {
                NDHttpRequest ndreq = new NDHttpRequest(req);
                NDHttpResponse ndresp = null;
                try
                {
                    ndresp = new NDHttpResponse(resp);
                }
                catch
                {
                    ndresp = null;
                }
                callback?.Invoke(ndreq, ndresp);
            });
            request.OnUploadProgress = (BestHTTP.HTTPRequest req, long uploaded, long uploadLength) =>
            {
                NDHttpRequest ndreq = new NDHttpRequest(req);
                progress?.Invoke(ndreq, uploaded, uploadLength);
            };
        }
        /// <summary>
        /// With isContinue the body is streamed into savepath/&lt;MD5 of the URI&gt; and resumed
        /// from that file's size; without it the whole body arrives in one callback. When realfile
        /// is set, the finished body is also placed there, copied from the temp file or written
        /// from memory, before callback runs. The isKeepAlive argument is overridden to true below.
        /// </summary>
        public NDHttpRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnNDRequestFinishedDelegate callback,OnNDDownloadProgressDelegate progress , bool isContinue = false, string savepath = "NDHttpTemp",string realfile = null)
        {
            // Captured by the callback and assigned only after the BestHTTP request is built,
            // which still comes before any callback, since callbacks follow Send. It stays null,
            // and so does the response's filePath, unless isContinue is set.
            string filepath = null;
            // One wrapper reused for every callback of this request; its BestHTTP request is
            // filled in when the first callback arrives.
            NDHttpRequest ndreq = new NDHttpRequest((BestHTTP.HTTPRequest)null);
            List<byte> data = new List<byte>();
            // Bytes already on disk when resuming, added to progress figures so they cover the
            // whole file.
            int downloaded = 0;
            // Set once the first resume callback has opened the temp file and read its size;
            // progress reports are dropped until then.
            bool hasKnowfileLength = false;
            request = new BestHTTP.HTTPRequest(uri, NDHttpManager.dicts[methodType], isKeepAlive, disableCache, (BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp) =>
            {
                ndreq.request = req;
                NDHttpResponse ndresp = null;
                try
                {
                    ndresp = new NDHttpResponse(resp);
                    ndresp.filePath = filepath;
                }
                catch
                {
                    ndresp = null;
                    // Wrapping failed: the temp file is closed and the callback gets a null
                    // response, and nothing further runs for this call.
                    downloadCacheFile?.Close();
                    callback?.Invoke(ndreq, ndresp);
                    return;
                }
                if (isContinue)
                {
                    // Runs on the first streamed callback only. A stream opened with OpenOrCreate
                    // starts writing at offset 0, so the seek is what makes new data append; e.g.
                    // with 4096 bytes saved, the next fragment lands at byte 4096.
                    if (!hasKnowfileLength)
                    {
                        downloadCacheFile = new FileStream(filepath, FileMode.OpenOrCreate, FileAccess.Write);
                        downloaded = (int)downloadCacheFile.Length;
                        hasKnowfileLength = true;
                        if (downloaded != 0)
                        {
                            downloadCacheFile.Seek(0, SeekOrigin.End);
                        }
                    }
                    // In streaming mode BestHTTP calls this callback repeatedly, each time with
                    // the fragments received since the previous call, until IsStreamingFinished.
                    var fragments = resp.GetStreamedFragments();
                    // Error status: the temp file is closed and left as it is, the BestHTTP
                    // response's Data is set to an empty array, and the fragments go into the
                    // local data list. The caller hears about it only once streaming has finished.
                    // Because hasKnowfileLength stays true, later calls do not reopen the file.
                    if (!resp.IsSuccess)
                    {
                        downloadCacheFile?.Close();
                        downloadCacheFile = null;
                        resp.Data = new byte[0];
                        if (fragments != null)
                        {
                            foreach (var item in fragments)
                            {
                                data.AddRange(item);
                            }
                        }
                        if (resp.IsStreamingFinished)
                        {
                            callback?.Invoke(ndreq, ndresp);
                        }
                        return;
                    }
                    else
                    {
                        if (fragments != null)
                        {
                            foreach (var item in fragments)
                            {
                                downloadCacheFile.Write(item, 0, item.Length);
                            }
                        }
                        // Body complete: the temp file is closed before it is copied. With a
                        // target path, a new thread passes NDCSModule.Instance.en a closure that
                        // copies and then calls back. File.Copy overwrites the target and leaves
                        // the temp file under savepath.
                        if (resp.IsStreamingFinished)
                        {
                            downloadCacheFile.Close();
                            downloadCacheFile = null;
                            if (realfile != null)
                            {
                                Thread th = new Thread(() => {
                                    NDCSModule.Instance.en(() => {
                                        if (realfile != null)
                                        {
                                            File.Copy(filepath, realfile, true);
                                        }
                                        callback?.Invoke(ndreq, ndresp);
                                    });
                                });
                                th.Start();
                            }
                            else
                            {
                                callback?.Invoke(ndreq, ndresp);
                            }
                        }
                        return;
                    }
                }else if (!isContinue)
                {
                    if (realfile != null)
                    {
                        Thread th = new Thread(() => {
                            NDCSModule.Instance.en(() => {
                                if (realfile != null)
                                {
                                    File.WriteAllBytes(realfile, ndresp.Data);
                                }
                                callback?.Invoke(ndreq, ndresp);
                            });
                        });
                        th.Start();
                    }
                    else
                    {
                        callback?.Invoke(ndreq, ndresp);
                    }

                    return;
                }
            });
            // Runs after the callback is built but before any Send, so filepath is set before any
            // callback can read it.
            if (isContinue)
            {
                // The same URI string always maps to the same 32-character hex file name, which
                // lets a later request find and resume the partial file.
                filepath = Path.Combine(savepath, Util.GetMD5String(uri.ToString()));
                if (!Directory.Exists(savepath))
                {
                    Directory.CreateDirectory(savepath);
                }
                request.UseStreaming = true;
                // A fragment size of 1 hands data to the callback as soon as any arrives instead
                // of waiting for a larger buffer to fill, so the file grows as the download runs.
                request.StreamFragmentSize = 1;
                request.DisableCache = true;
                // Requests bytes from the saved length onward; e.g. a 4096-byte temp file gives a
                // range starting at byte 4096. With no temp file the whole resource is requested.
                if (File.Exists(filepath)) request.SetRangeHeader((int)new FileInfo(filepath).Length);
            }
            // Applies to every download made by this constructor, whatever isKeepAlive was passed.
            request.IsKeepAlive = true;
            request.OnProgress = (BestHTTP.HTTPRequest req, int uploaded, int uploadLength) =>
            {
                NDHttpRequest progressReq = new NDHttpRequest(req);
                // Adds the resumed offset to both numbers; e.g. 4096 saved bytes and a report of
                // 1000 of 6000 give 5096 of 10096. In resume mode reports are skipped until the
                // first callback has set downloaded.
                if (isContinue && !hasKnowfileLength) return;
                progress?.Invoke(progressReq, downloaded + uploaded, downloaded + uploadLength);
            };

        }

        /// <summary>
        /// Wraps an existing BestHTTP request without changing it. Callbacks use this constructor,
        /// so several wrappers can share one request, each with its own cached response.
        /// </summary>
        internal NDHttpRequest(BestHTTP.HTTPRequest request)
        {
            this.request = request;
        }

        public NDHttpRequest(Uri url)
        {
            request = new BestHTTP.HTTPRequest(url);
        }

        public bool IsRedirected
        {
            get
            {
                return request.IsRedirected;
            }
        }
        public Uri RedirectUri
        {
            get
            {
                return request.RedirectUri;
            }
        }
        public Uri CurrentUri
        {
            get
            {
                return request.CurrentUri;
            }
        }
        public bool IsCookiesEnabled
        {
            get
            {
                return request.IsCookiesEnabled;
            }
            set
            {
                request.IsCookiesEnabled = value;
            }
        }
        public TimeSpan TimeOut
        {
            get
            {
                return request.Timeout;
            }
            set
            {
                request.Timeout = value;
            }
        }
        public TimeSpan ConnectTimeOut
        {
            get
            {
                return request.ConnectTimeout;
            }
            set
            {
                request.ConnectTimeout = value;
            }
        }
        public HTTPProxy Proxy
        {
            get
            {
                // Only Address crosses in either direction. The getter builds a new HTTPProxy on
                // every read, so changing the returned object does not affect the request, and
                // credentials and the two flags are not passed to BestHTTP.
                return request.Proxy == null ? null : new HTTPProxy(request.Proxy.Address);
            }
            set
            {
                request.Proxy = value == null ? null : new BestHTTP.HTTPProxy(value.Address);
            }
        }
        public bool HasProxy
        {
            get
            {
                return request.HasProxy;
            }
        }
        private NDHttpResponse m_proxyResponse;
        public NDHttpResponse ProxyResponse
        {
            get
            {
                // Unlike response, an exception thrown while wrapping is not caught here and
                // reaches the caller.
                if (m_proxyResponse == null)
                {
                    m_proxyResponse = new NDHttpResponse(request.ProxyResponse);
                }
                return m_proxyResponse;
            }
        }
        
        public List<Cookie> Cookies
        {
            get
            {
                // Returns a new list of copies on each read, so adding to it or editing its
                // cookies leaves the request untouched; to change cookies, assign a whole list,
                // which replaces the request's list.
                var list = new List<Cookie>();
                foreach (BestHTTP.Cookies.Cookie item in request.Cookies)
                {
                    Cookie cookie = new Cookie(item.Name,item.Value,item.Path,item.Domain);
                    list.Add(cookie);
                }
                return list;
            }
            set
            {
                var list = new List<BestHTTP.Cookies.Cookie>();
                foreach (Cookie item in value)
                {
                    BestHTTP.Cookies.Cookie cookie = new BestHTTP.Cookies.Cookie(item.Name, item.Value, item.Path, item.Domain);
                    list.Add(cookie);
                }
                request.Cookies = list;
            }
        }
        public bool IsKeepAlive
        {
            get
            {
                return request.IsKeepAlive;
            }
            set
            {
                request.IsKeepAlive = value;
            }
        }
        public byte[] RawData
        {
            get
            {
                return request.RawData;
            }
            set
            {
                request.RawData = value;
            }
        }
        public bool UseAlternateSSL
        {
            get
            {
                return request.UseAlternateSSL;
            }
            set
            {
                request.UseAlternateSSL = value;
            }
        }
        public Stream UploadStream
        {
            get
            {
                return request.UploadStream;
            }
            set
            {
                request.UploadStream = value;
            }
        }
        public bool EnableTimoutForStreaming
        {
            get
            {
                return request.EnableTimoutForStreaming;
            }
            set
            {
                request.EnableTimoutForStreaming = value;
            }
        }
        public bool UseStreaming
        {
            get
            {
                return request.UseStreaming;
            }
            set
            {
                request.UseStreaming = value;
            }
        }
        public HTTPMethods MethodType
        {
            get
            {
                // Reverse lookup in NDHttpManager.dicts: First throws InvalidOperationException if
                // no entry maps to the request's method, and if several do, the first key found is
                // returned.
                return NDHttpManager.dicts.Where(kv => kv.Value == request.MethodType).First().Key;
            }
            set
            {
                request.MethodType = NDHttpManager.dicts[value];
            }
        }
        public HTTPRequestStates State
        {
            get
            {
                // Same reverse lookup, against NDHttpManager.States.
                return NDHttpManager.States.Where(kv => kv.Value == request.State).First().Key;
            }
            internal set
            {
                request.State = NDHttpManager.States[value];
            }
        }
        public Uri uri
        {
            get
            {
                return request.Uri;
            }
        }

        internal void SetUri(Uri uri)
        {
            request.SetUri(uri);
        }

        public void Send()
        {
            request.Send();
        }
        public void SetHeader(string name, string value)
        {
            request.SetHeader(name, value);
        }
        public void RemoveHeader(string name)
        {
            request.RemoveHeader(name);
        }
        public bool HasHeader(string name)
        {
            return request.HasHeader(name);
        }

        public void AddField(string fieldName, string value)
        {
            request.AddField(fieldName, value);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            request.AddField(fieldName, value, e);
        }
        public void AddBinaryData(string fieldName, byte[] content)
        {
            request.AddBinaryData(fieldName, content);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName)
        {
            request.AddBinaryData(fieldName, content, fileName);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
        {
            request.AddBinaryData(fieldName, content, fileName, mimeType);
        }

        public void Abort()
        {
            request.Abort();
        }
        public void ClearForm()
        {
            request.ClearForm();
        }
        public string GetFirstHeaderValue(string name)
        {
            return request.GetFirstHeaderValue(name);
        }
        public Exception Exception
        {
            get
            {
                return request.Exception;
            }
            internal set
            {
                request.Exception = value;
            }
        }
        public bool DisableCache
        {
            get
            {
                return request.DisableCache;
            }
            set
            {
                request.DisableCache = value;
            }
        }
        public int StreamFragmentSize
        {
            get
            {
                return request.StreamFragmentSize;
            }
            set
            {
                request.StreamFragmentSize = value;
            }
        }
        public void SetRangeHeader(int firstBytePos)
        {
            request.SetRangeHeader(firstBytePos);
        }

        public void SetRangeHeader(int firstBytePos, int lastBytePos)
        {
            request.SetRangeHeader(firstBytePos, lastBytePos);
        }
        public List<string> GetHeaderValues(string name)
        {
            return request.GetHeaderValues(name);
        }

        /// <summary>
        /// The getter's delegate calls the BestHTTP request's current OnProgress with the wrapped
        /// request and ignores the NDHttpRequest it is given. The setter replaces OnProgress,
        /// including the offset-adding handler the download constructor installs, with one that
        /// wraps each report in a new NDHttpRequest.
        /// </summary>
        public OnNDDownloadProgressDelegate progress
        {
            get
            {
                return (NDHttpRequest request, int uploaded, int uploadLength) =>
                {
                    this.request.OnProgress(this.request, uploaded, uploadLength);
                };
            }
            set
            {
                this.request.OnProgress = (BestHTTP.HTTPRequest request , int loaded , int loadLength) =>
                {
                    var req = new NDHttpRequest(request);
                    value?.Invoke(req, loaded, loadLength);
                };
            }
        }

        /// <summary>
        /// Same forwarding and replacement pattern as progress, for upload reports.
        /// </summary>
        public OnNDUploadProgressDelegate uploadProgress
        {
            get
            {
                return (NDHttpRequest request, long uploaded, long uploadLength) =>
                {
                    this.request.OnUploadProgress(this.request, uploaded, uploadLength);
                };
            }
            set
            {
                this.request.OnUploadProgress = (BestHTTP.HTTPRequest request, long loaded, long loadLength) =>
                {
                    var req = new NDHttpRequest(request);
                    value?.Invoke(req, loaded, loadLength);
                };
            }
        }

        public OnNDRequestFinishedDelegate callback
        {
            get
            {
                // Forwards to the BestHTTP Callback using the argument's response member. The
                // setter replaces that Callback, including any file handling installed by the
                // download constructor, with one passing a new wrapper and a response that is null
                // when wrapping throws.
                return (NDHttpRequest request, NDHttpResponse response) =>
                {
                    this.request.Callback(this.request, response.response);
                };
            }
            set
            {
                this.request.Callback = (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) =>
                {
                    var req = new NDHttpRequest(request);
                    NDHttpResponse resp = null;
                    try
                    {
                        resp = new NDHttpResponse(response);
                    }
                    catch{
                        resp = null;
                    }
                    value?.Invoke(req, resp);
                };
            }
        }
        /// <summary>
        /// Current and MoveNext forward to the BestHTTP request, which is itself an enumerator, so
        /// this wrapper can be stepped the same way; Reset is not supported.
        /// </summary>
        public object Current
        {
            get
            {
                return request.Current;
            }
        }
        public bool MoveNext()
        {
            return request.MoveNext();
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
