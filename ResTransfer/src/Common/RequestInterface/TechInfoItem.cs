namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源的一个技术文件（按文件标签），location 为其存储路径
    /// </summary>
    public class TechInfoItem
    {
        public string location;
    }
}
