namespace EltaTix.ResourcesCenterData.DataModel
{
    /// <summary>
    /// 资源的下载数与点赞数
    /// </summary>
    public class ResourceStatistics
    {
        public int DownloadCount;
        public int Likes;
    }
}
