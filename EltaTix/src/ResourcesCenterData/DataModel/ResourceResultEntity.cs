using System.Collections.Generic;

namespace EltaTix.ResourcesCenterData.DataModel
{
    /// <summary>
    /// 一页资源列表：标签、页码、总数与本页资源；StatusCode 为 -1 表示请求失败
    /// </summary>
    public class ResourceResultEntity
    {
        public string TagId;
        public int PageNumber;
        public int PageSize = 1;
        public int StatusCode;
        public int Count;
        public List<ResourceEntity> Items = new List<ResourceEntity>();

        public int TotalPage()
        {
            return PageSize <= 0 ? 0 : (Count + PageSize - 1) / PageSize;
        }
    }
}
