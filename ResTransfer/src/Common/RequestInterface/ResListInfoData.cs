using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源列表
    /// </summary>
    public class ResListInfoData
    {
        public int nTotal;
        public List<ResourceInfoData> listRes = new List<ResourceInfoData>();
    }
}
