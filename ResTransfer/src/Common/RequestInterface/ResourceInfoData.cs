using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源信息
    /// </summary>
    public class ResourceInfoData
    {
        public string ResourceID;
        public string UserID;
        public string title;
        public string globalTitle;
        public string globalDescription;
        public Dictionary<string, List<string>> globalTags = new Dictionary<string, List<string>>();
        public Dictionary<string, List<string>> globalKewords = new Dictionary<string, List<string>>();
        public string language;
        public string discription;
        public List<string> keywords;
        public List<string> tags;
        public Dictionary<string, string> preview = new Dictionary<string, string>();
        public object customProperties;
        public object lifeCycle;
        public object educationInfo;
        public object copyright;
        public Dictionary<string, List<CategoryItem>> categoryInfo = new Dictionary<string, List<CategoryItem>>();
        public List<string> coverages;
        public List<object> relations;
        public Dictionary<string, TechInfoItem> techInfoData = new Dictionary<string, TechInfoItem>();

        public TechInfoItem GetTeckInfoItemByKey(string key)
        {
            TechInfoItem item;
            return techInfoData != null && techInfoData.TryGetValue(key, out item) ? item : null;
        }
    }
}
