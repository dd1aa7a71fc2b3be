using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 分类列表应答
    /// </summary>
    public class ResCategoryBody
    {
        public string total;
        public List<CategoryItem> listCategory;
    }
}
