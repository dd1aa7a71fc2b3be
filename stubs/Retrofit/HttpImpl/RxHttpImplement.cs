// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): the HTTP implementation an adapter sends through, reporting the converted answer to an observer.
using System;

namespace Retrofit.HttpImpl
{
    public interface RxHttpImplement
    {
        object RxBuildRequest<T>(UniRx.IObserver<T> o, Converter.Converter convert, RestMethodInfo methodInfo, string url);
        void RxSendRequest<T>(UniRx.IObserver<T> o, Converter.Converter convert, object request);
    }
}
