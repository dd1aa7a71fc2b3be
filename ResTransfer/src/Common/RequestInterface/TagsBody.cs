using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 标签列表应答
    /// </summary>
    public class TagsBody
    {
        public List<TagItem> items = new List<TagItem>();

        public class TagItem
        {
            public string tag_name;
        }
    }
}
