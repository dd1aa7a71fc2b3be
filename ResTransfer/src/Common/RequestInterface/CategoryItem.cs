namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源分类项
    /// </summary>
    public class CategoryItem
    {
        public string taxoncode;
        public string nd_code;
        public string title;
    }
}
