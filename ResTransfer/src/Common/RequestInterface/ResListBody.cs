using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源列表应答
    /// </summary>
    public class ResListBody
    {
        public string total;
        public List<ResInforBody> items;
    }
}
