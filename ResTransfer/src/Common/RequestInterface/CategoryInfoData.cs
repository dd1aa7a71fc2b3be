using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 分类列表
    /// </summary>
    public class CategoryInfoData
    {
        public int nTotal;
        public List<CategoryItem> listCategory = new List<CategoryItem>();

        public bool IsSuccess
        {
            get { return listCategory != null; }
        }
    }
}
