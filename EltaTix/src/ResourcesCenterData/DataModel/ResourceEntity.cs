using System.Collections.Generic;

namespace EltaTix.ResourcesCenterData.DataModel
{
    /// <summary>
    /// 资源中心的一个资源
    /// </summary>
    public class ResourceEntity
    {
        public string Identifier;
        public string Title;
        public string Sponsor;
        public string Author;
        public string FormatType;
        public long TotalSourceSize;
        public string CoverUrl;
        public List<string> Previews = new List<string>();
        public bool IsNewTag;
        public bool IsHotTag;
        public bool IsFineTag;
    }
}
