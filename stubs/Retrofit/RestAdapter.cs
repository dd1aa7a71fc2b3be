// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the base of a service that implements an attributed interface:
// each interface method it implements calls SendRequest with its arguments, in declaration order, and gets an
// observable of the converted answer; subscribing sends the request through the HTTP implementation.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using Retrofit.HttpImpl;
using UnityEngine;

namespace Retrofit
{
    public abstract class RestAdapter : MonoBehaviour
    {
        protected string baseUrl;
        protected RxHttpImplement httpImpl;
        protected Converter.Converter converter;

        // The attributed interface that describes the routes.
        protected abstract Type GetInterfaceType();

        // The interface method is the one named like the calling method.
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object SendRequest<T>(params object[] args)
        {
            Type api = GetInterfaceType();
            MethodInfo method = null;
            StackFrame[] frames = new StackTrace(1).GetFrames();
            for (int i = 0; method == null && i < frames.Length; i++)
                method = api.GetMethod(frames[i].GetMethod().Name);
            if (method == null)
                throw new InvalidOperationException("SendRequest is not called from a method of " + api.Name);

            var methodInfo = new RestMethodInfo(method, args, converter);
            string url = baseUrl + methodInfo.RelativeUrl;
            return UniRx.Observable.Create<T>(o =>
            {
                object request = httpImpl.RxBuildRequest(o, converter, methodInfo, url);
                httpImpl.RxSendRequest(o, converter, request);
                return UniRx.Disposable.Empty;
            });
        }
    }
}
