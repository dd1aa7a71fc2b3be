using System.Collections.Generic;

namespace EltaTix.ResourcesCenterData.DataModel
{
    /// <summary>
    /// 资源标签（一级标签可带子标签）
    /// </summary>
    public class ResourceTag
    {
        public string Identifier;
        public string Title;
        public List<ResourceTag> SubTag;
    }
}
