// Stand-in for BestHTTP (BestHTTP.dll): an HTTP request sent through .NET's HttpWebRequest on a worker thread;
// its callback and progress reports are raised on the engine's frame loop (HTTPManager).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Cookie = BestHTTP.Cookies.Cookie;

namespace BestHTTP
{
    public sealed class HTTPRequest : IEnumerator
    {
        private sealed class FormField
        {
            public string Name;
            public byte[] Data;
            public string FileName;
            public string MimeType;
        }

        private readonly Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<FormField> fields = new List<FormField>();
        private bool hasBinaryField;
        private volatile bool abortRequested;
        private volatile HttpWebRequest webRequest;

        public HTTPRequest(Uri uri)
            : this(uri, HTTPMethods.Get, true, false, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, true, false, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType)
            : this(uri, methodType, true, false, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
            : this(uri, methodType, true, false, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            IsKeepAlive = isKeepAlive;
            DisableCache = disableCache;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
            StreamFragmentSize = 4 * 1024;
            IsCookiesEnabled = true;
            Cookies = new List<Cookie>();
        }

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public bool IsKeepAlive { get; set; }
        public bool DisableCache { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public OnDownloadProgressDelegate OnProgress { get; set; }
        public OnUploadProgressDelegate OnUploadProgress { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public bool EnableTimoutForStreaming { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; }
        public bool UseAlternateSSL { get; set; }
        public HTTPProxy Proxy { get; set; }
        public bool IsCookiesEnabled { get; set; }
        public List<Cookie> Cookies { get; set; }
        public byte[] RawData { get; set; }
        public Stream UploadStream { get; set; }
        public HTTPRequestStates State { get; set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; set; }
        public bool IsRedirected { get; private set; }
        public Uri RedirectUri { get; private set; }

        // No CONNECT tunnel is made here, so there is never a separate answer from the proxy.
        public HTTPResponse ProxyResponse
        {
            get { return null; }
        }

        public bool HasProxy
        {
            get { return Proxy != null; }
        }

        public Uri CurrentUri
        {
            get { return IsRedirected ? RedirectUri : Uri; }
        }

        public void SetUri(Uri uri)
        {
            Uri = uri;
        }

        #region Headers

        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!headers.TryGetValue(name, out values))
                headers[name] = values = new List<string>();
            values.Add(value);
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = new List<string> { value };
        }

        public bool RemoveHeader(string name)
        {
            return headers.Remove(name);
        }

        public bool HasHeader(string name)
        {
            return headers.ContainsKey(name);
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            return headers.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            return headers.TryGetValue(name, out values) ? values : null;
        }

        public void SetRangeHeader(int firstBytePos)
        {
            SetHeader("Range", "bytes=" + firstBytePos + "-");
        }

        public void SetRangeHeader(int firstBytePos, int lastBytePos)
        {
            SetHeader("Range", "bytes=" + firstBytePos + "-" + lastBytePos);
        }

        #endregion

        #region Form

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            fields.Add(new FormField { Name = fieldName, Data = e.GetBytes(value ?? string.Empty) });
        }

        public void AddBinaryData(string fieldName, byte[] content)
        {
            AddBinaryData(fieldName, content, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName)
        {
            AddBinaryData(fieldName, content, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
        {
            fields.Add(new FormField { Name = fieldName, Data = content, FileName = fileName ?? fieldName, MimeType = mimeType ?? "application/octet-stream" });
            hasBinaryField = true;
        }

        public void ClearForm()
        {
            fields.Clear();
            hasBinaryField = false;
        }

        #endregion

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            HTTPManager.Setup();
            new Thread(Process) { IsBackground = true, Name = "BestHTTP request" }.Start();
            return this;
        }

        public void Abort()
        {
            if (State == HTTPRequestStates.Initial)
            {
                State = HTTPRequestStates.Aborted;
                return;
            }
            if (State >= HTTPRequestStates.Finished)
                return;
            abortRequested = true;
            webRequest?.Abort();
        }

        #region IEnumerator: a coroutine that yields the request waits until it has finished

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return State < HTTPRequestStates.Finished;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        #endregion

        // Runs on the request's own thread.
        private void Process()
        {
            HTTPResponse response = null;
            HTTPRequestStates finalState;
            Exception error = null;
            try
            {
                State = HTTPRequestStates.Processing;
                var request = (HttpWebRequest)WebRequest.Create(Uri);
                webRequest = request;
                if (abortRequested)
                    throw new WebException("aborted", WebExceptionStatus.RequestCanceled);
                request.Method = MethodType.ToString().ToUpperInvariant();
                request.KeepAlive = IsKeepAlive;
                request.AllowAutoRedirect = true;
                bool unlimited = Timeout == TimeSpan.MaxValue || (UseStreaming && !EnableTimoutForStreaming);
                request.Timeout = unlimited ? System.Threading.Timeout.Infinite : (int)Math.Min(int.MaxValue, Timeout.TotalMilliseconds);
                request.ReadWriteTimeout = request.Timeout;
                if (Proxy != null)
                    request.Proxy = new WebProxy(Proxy.Address); // else the system's proxy (the proxy variable)
                ApplyHeaders(request);
                WriteBody(request);

                HttpWebResponse webResponse;
                try
                {
                    webResponse = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException e) when (e.Response is HttpWebResponse && !abortRequested)
                {
                    webResponse = (HttpWebResponse)e.Response;
                }
                using (webResponse)
                {
                    response = new HTTPResponse(webResponse);
                    if (webResponse.ResponseUri != null && webResponse.ResponseUri != Uri)
                    {
                        RedirectUri = webResponse.ResponseUri;
                        IsRedirected = true;
                    }
                    Response = response;
                    ReadBody(webResponse, response);
                }
                finalState = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                response = null;
                if (abortRequested)
                {
                    finalState = HTTPRequestStates.Aborted;
                }
                else
                {
                    var webError = e as WebException;
                    finalState = webError != null && webError.Status == WebExceptionStatus.Timeout ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
                    error = e;
                }
            }
            HTTPManager.EnqueueOnMainThread(() =>
            {
                Response = response;
                Exception = error;
                if (response != null)
                    response.IsStreamingFinished = true;
                State = finalState;
                Callback?.Invoke(this, response);
            });
        }

        private void ApplyHeaders(HttpWebRequest request)
        {
            foreach (var header in headers)
            {
                foreach (string value in header.Value)
                {
                    switch (header.Key.ToLowerInvariant())
                    {
                        case "content-length":
                            break; // set from the body that is sent
                        case "content-type":
                            request.ContentType = value;
                            break;
                        case "accept":
                            request.Accept = value;
                            break;
                        case "user-agent":
                            request.UserAgent = value;
                            break;
                        case "referer":
                            request.Referer = value;
                            break;
                        case "host":
                            request.Host = value;
                            break;
                        case "connection":
                            request.KeepAlive = !value.Equals("close", StringComparison.OrdinalIgnoreCase);
                            break;
                        case "range":
                            string[] range = value.Substring(value.IndexOf('=') + 1).Split('-');
                            if (range[1].Length == 0)
                                request.AddRange(long.Parse(range[0]));
                            else
                                request.AddRange(long.Parse(range[0]), long.Parse(range[1]));
                            break;
                        default:
                            request.Headers.Add(header.Key, value);
                            break;
                    }
                }
            }
            if (IsCookiesEnabled && Cookies != null && Cookies.Count > 0)
            {
                var cookies = new List<string>();
                foreach (var cookie in Cookies)
                    cookies.Add(cookie.Name + "=" + cookie.Value);
                request.Headers.Add("Cookie", string.Join("; ", cookies.ToArray()));
            }
        }

        // The body is RawData, else UploadStream, else the form: multipart when it holds binary data, url-encoded otherwise.
        private void WriteBody(HttpWebRequest request)
        {
            Stream body = null;
            if (RawData != null)
                body = new MemoryStream(RawData);
            else if (UploadStream != null)
                body = UploadStream;
            else if (fields.Count > 0)
                body = new MemoryStream(hasBinaryField ? GetMultipartForm(request) : GetUrlEncodedForm(request));
            if (body == null)
                return;

            long length = body.CanSeek ? body.Length - body.Position : -1;
            if (length >= 0)
                request.ContentLength = length;
            else
                request.SendChunked = true;
            long uploaded = 0;
            var buffer = new byte[8 * 1024];
            using (Stream requestStream = request.GetRequestStream())
            {
                int count;
                while ((count = body.Read(buffer, 0, buffer.Length)) > 0)
                {
                    requestStream.Write(buffer, 0, count);
                    uploaded += count;
                    long sent = uploaded;
                    HTTPManager.EnqueueOnMainThread(() => OnUploadProgress?.Invoke(this, sent, length));
                }
            }
        }

        private byte[] GetUrlEncodedForm(HttpWebRequest request)
        {
            if (request.ContentType == null)
                request.ContentType = "application/x-www-form-urlencoded";
            var form = new StringBuilder();
            foreach (var field in fields)
            {
                if (form.Length > 0)
                    form.Append('&');
                form.Append(Uri.EscapeDataString(field.Name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(field.Data)));
            }
            return Encoding.UTF8.GetBytes(form.ToString());
        }

        private byte[] GetMultipartForm(HttpWebRequest request)
        {
            string boundary = "BestHTTP_" + Guid.NewGuid().ToString("N");
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            var form = new MemoryStream();
            foreach (var field in fields)
            {
                var part = new StringBuilder("--").Append(boundary).Append("\r\n");
                part.Append("Content-Disposition: form-data; name=\"").Append(field.Name).Append('"');
                if (field.MimeType != null)
                    part.Append("; filename=\"").Append(field.FileName).Append("\"\r\nContent-Type: ").Append(field.MimeType);
                part.Append("\r\nContent-Length: ").Append(field.Data.Length).Append("\r\n\r\n");
                byte[] head = Encoding.UTF8.GetBytes(part.ToString());
                form.Write(head, 0, head.Length);
                form.Write(field.Data, 0, field.Data.Length);
                form.Write(new byte[] { 13, 10 }, 0, 2);
            }
            byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            form.Write(end, 0, end.Length);
            return form.ToArray();
        }

        // Reads the whole body into Data, or with UseStreaming hands it to the callback in fragments
        // of at least StreamFragmentSize bytes.
        private void ReadBody(HttpWebResponse webResponse, HTTPResponse response)
        {
            long length = webResponse.ContentLength;
            var whole = UseStreaming ? null : new MemoryStream();
            var fragment = new MemoryStream();
            var buffer = new byte[8 * 1024];
            int downloaded = 0;
            using (Stream responseStream = webResponse.GetResponseStream())
            {
                int count;
                while ((count = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (abortRequested)
                        throw new WebException("aborted", WebExceptionStatus.RequestCanceled);
                    downloaded += count;
                    if (UseStreaming)
                    {
                        fragment.Write(buffer, 0, count);
                        if (fragment.Length >= StreamFragmentSize)
                        {
                            AddFragment(response, fragment);
                        }
                    }
                    else
                    {
                        whole.Write(buffer, 0, count);
                    }
                    int loaded = downloaded;
                    int total = length >= 0 ? (int)length : downloaded;
                    HTTPManager.EnqueueOnMainThread(() => OnProgress?.Invoke(this, loaded, total));
                }
            }
            if (UseStreaming && fragment.Length > 0)
                AddFragment(response, fragment);
            else if (!UseStreaming)
                response.Data = whole.ToArray();
        }

        private void AddFragment(HTTPResponse response, MemoryStream fragment)
        {
            if (response.AddStreamedFragment(fragment.ToArray()))
            {
                HTTPManager.EnqueueOnMainThread(() =>
                {
                    if (!response.IsStreamingFinished)
                        Callback?.Invoke(this, response);
                });
            }
            fragment.SetLength(0);
        }
    }
}
