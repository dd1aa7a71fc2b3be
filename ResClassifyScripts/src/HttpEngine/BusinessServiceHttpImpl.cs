/*
 * Implements the Retrofit HTTP back-end on top of BestHTTP requests. RxBuildRequest creates an
 * HTTPRequest whose completion callback classifies the outcome with IsRequestError. It then either
 * emits the raw text, when T is string, or converts the body with the supplied Converter.
 * RxSendRequest only starts the request. BuildRequest and RxBuildRequest both go through
 * ConfigureRESTfulApi, which copies headers, the language header, the method and the body from
 * RestMethodInfo. RxBuildRequest can also route the request through a local proxy named in
 * ResInfoConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using ResClassify.Scripts.Bean;
using Retrofit;
using Retrofit.Converter;
using Retrofit.HttpImpl;
using UnityEngine;

namespace ResClassify.Scripts.HttpEngine  {
    public class BusinessServiceHttpImpl : RxHttpImplement, HttpImplement {
        /// <summary>
        /// Nothing is emitted here. Results reach the observer only through the callback installed
        /// by RxBuildRequest.
        /// </summary>
        public void RxSendRequest<T>(UniRx.IObserver<T> o, Converter convert, object request) {
            var httpRequest = request as HTTPRequest;
            if (httpRequest != null) {
                httpRequest.Send();
            }
        }

    /// <summary>
    /// request配置
    /// </summary>
    /// <param name="o"></param>
    /// <param name="convert"></param>
    /// <param name="methodInfo"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    public object RxBuildRequest<T>(UniRx.IObserver<T> o, Converter convert, RestMethodInfo methodInfo,
        string url)
    {
        // Runs when BestHTTP finishes the request. Every path ends the observer once, either with
        // OnError or with OnNext followed by OnCompleted.
        OnRequestFinishedDelegate onRequestFinished = (httpRequest, response) =>
        {
            ErrorMsgInfo errorMsgInfo = null;
            // Uses the ErrorMsgInfo overload, so the error passed on carries the status code, the
            // URL and any parsed error body.
            if (IsRequestError (httpRequest, out errorMsgInfo)) {
                o.OnError (errorMsgInfo);
                return;
            }

            string responseStr = GetSuccessResponse (httpRequest);
            // String results skip the converter, and the response text is passed through
            // unchanged.
            if (typeof(T) == typeof(string)) {
                T result = (T)Convert.ChangeType (responseStr, typeof(T));
                o.OnNext (result);
                o.OnCompleted ();
                return;
            }

            T resultOb = default (T);
            bool isError = false;
            // A ConversionException is rethrown to the observer as a plain Exception with the same
            // message. The isError flag then stops OnNext from running.
            try {
                resultOb = convert.FromBody<T> (responseStr);
            } catch(ConversionException convertError) {
                isError = true;
                o.OnError (new Exception(convertError.Message));
            }

            if (isError) {
                return;
            }

            o.OnNext (resultOb);
            o.OnCompleted ();
        };

        // The callback is attached at construction, and the request is not sent until
        // RxSendRequest.
        var request = new HTTPRequest (new Uri (url), onRequestFinished);
        ConfigureRESTfulApi (methodInfo, request);
        //配置fiddler
            if (ResInfoConfig.isOpenFiddler && !string.IsNullOrEmpty(ResInfoConfig.LocalHost))
            {
                request.Proxy = new HTTPProxy(new Uri(ResInfoConfig.LocalHost));
                Debug.Log("fiddler is opened !! local host = " + ResInfoConfig.LocalHost);
            }
            return request;
    }

        /// <summary>
        /// Headers are added in this order: the method's fixed headers, then the header parameters,
        /// then language.
        /// </summary>
        protected virtual void ConfigureRESTfulApi(RestMethodInfo methodInfo, HTTPRequest request) {
            if (methodInfo.Headers.Count > 0) {
                foreach (var header in methodInfo.Headers) {
                    request.AddHeader(header.Key, header.Value);
                }
            }

            if (methodInfo.HeaderParameterMap.Count > 0) {
                foreach (var headerKv in methodInfo.HeaderParameterMap) {
                    request.AddHeader(headerKv.Key, headerKv.Value);
                }
            }

            request.AddHeader("language", ResInfoConfig.Instance.GetLanguage());
            // Converts between the two method enums by name, so every Retrofit method name must
            // exist in HTTPMethods. An unmatched name throws from Enum.Parse.
            request.MethodType = (HTTPMethods) Enum.Parse (typeof(HTTPMethods), methodInfo.Method.ToString());
            switch (request.MethodType) {
            case HTTPMethods.Post:
                // The file part is attached only when the method is multipart, a part was supplied
                // and it is non-null. Form fields and the raw body are added independently of the
                // part.
                if (methodInfo.IsMultipart && methodInfo.GotPart && methodInfo.Part != null)
                {
                    request.AddBinaryData(methodInfo.Part.Field, methodInfo.Part.GetBinaryData(), methodInfo.Part.FileName, methodInfo.Part.Mimetype);
                }

                foreach (var kv in methodInfo.FieldParameterMap)
                {
                    request.AddField(kv.Key, kv.Value.ToString());
                }

                if (!string.IsNullOrEmpty(methodInfo.bodyString))
                {
                    request.RawData = Encoding.UTF8.GetBytes(methodInfo.bodyString);
                }
                break;
            case HTTPMethods.Get:
            case HTTPMethods.Head:
            case HTTPMethods.Put:
            case HTTPMethods.Delete:
            case HTTPMethods.Patch:
                //Head 文件头 Put 追加 Delete 删除
                if (!string.IsNullOrEmpty(methodInfo.bodyString))
                {
                    request.RawData = Encoding.UTF8.GetBytes(methodInfo.bodyString);
                }
                break;
            default: throw new ArgumentOutOfRangeException();
            }
        }

        #region HttpImplement implementation

        public string GetSuccessResponse(object result) {
            // Requires an HTTPRequest with a response. RxBuildRequest calls this only after
            // IsRequestError reports success.
            return (result as HTTPRequest).Response.DataAsText;
        }

        public void Cancel(object request) {
            var httpRequest = request as HTTPRequest;
            if (httpRequest != null) {
                httpRequest.Abort();
            }
        }

        public object BuildRequest(RestMethodInfo methodInfo, string url) {
            var request = new HTTPRequest (new Uri (url));
            ConfigureRESTfulApi (methodInfo, request);

            return request;
        }

        /// <summary>
        /// An HTTPRequest is itself an enumerator, so the owner's coroutine waits until BestHTTP
        /// finishes. The request is then yielded as the final value.
        /// </summary>
        public IEnumerator SendRequest(MonoBehaviour owner, object request) {
            var httpRequest = request as HTTPRequest;
            if (httpRequest != null) {
                httpRequest.Send();
            }
            yield return owner.StartCoroutine(httpRequest);

            yield return request;
        }

        /// <summary>
        /// Outcomes: no response means a transport failure, reported with the exception message or
        /// a generic text. A response with IsSuccess false means an HTTP error. Only IsSuccess true
        /// returns false. Each message ends with the request URL.
        /// </summary>
        public bool IsRequestError(object result, out string errorMessage) {
            bool isError = true;
            errorMessage = string.Empty;
            HTTPRequest httpRequest = result as HTTPRequest;
            if (httpRequest.Response == null) {
                // exception error
                if (httpRequest.Exception != null) {
                    errorMessage = httpRequest.Exception.Message + $" url:{httpRequest.CurrentUri}";
                } else {
                    errorMessage = "service error, url:" + $"{httpRequest.CurrentUri}";
                }
            } else if (httpRequest.Response.IsSuccess == false) {
                // error code work
                errorMessage = "error code :" + httpRequest.Response.StatusCode + " message : " +
                               httpRequest.Response.Message + $" url:{httpRequest.CurrentUri}";
            } else if (httpRequest.Response.IsSuccess == true) {
                isError = false;
            }
            return isError;
        }

        /// <summary>
        /// Same classification as the string overload, but it fills a structured ErrorMsgInfo. For
        /// HTTP errors it also tries to read the body as ResponseErrorMsgInfo JSON.
        /// </summary>
        public bool IsRequestError(object result, out ErrorMsgInfo errorMsgInfo)
        {
            bool isError = true;
            errorMsgInfo = new ErrorMsgInfo();
            HTTPRequest httpRequest = result as HTTPRequest;
            if (httpRequest.Response == null)
            {
                // exception error
                if (httpRequest.Exception != null)
                {
                    errorMsgInfo.message = httpRequest.Exception.Message;
                    errorMsgInfo.url = httpRequest.CurrentUri.ToString();
                }
                else
                {
                    errorMsgInfo.message = "service error";
                    errorMsgInfo.url = httpRequest.CurrentUri.ToString(); 
                }
            }
            else if (httpRequest.Response.IsSuccess == false)
            {
                // error code work
                errorMsgInfo.code = httpRequest.Response.StatusCode.ToString();
                errorMsgInfo.message = "error code :" + httpRequest.Response.StatusCode + " message : " +
                               httpRequest.Response.Message + $" url:{httpRequest.CurrentUri}";
                errorMsgInfo.url = httpRequest.CurrentUri.ToString();
                // Parse failures are ignored, so a non-JSON error body still reports the status
                // code, message and URL.
                try
                {
                    errorMsgInfo.responseErrorMsgInfo = JsonUtility.FromJson<ResponseErrorMsgInfo>(httpRequest.Response.DataAsText);
                }
                catch
                { }
            }
            else if (httpRequest.Response.IsSuccess == true)
            {
                isError = false;
            }
            return isError;
        }
        #endregion
    }
}
