using ResClassify.Scripts.HttpEngine;
using Retrofit;

namespace ResClassify.Scripts.Adapter
{
    /// <summary>
    /// Base of the REST services: requests go out through BusinessServiceHttpImpl and answers are
    /// read with DefalutConvert; each service names its host in SetBaseUrl.
    /// </summary>
    public abstract class ApiRestAdapter : RestAdapter
    {
        protected void Awake()
        {
            httpImpl = new BusinessServiceHttpImpl();
            converter = new DefalutConvert();
        }

        protected abstract void SetBaseUrl();
    }
}
