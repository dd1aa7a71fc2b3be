using System.Collections.Generic;

namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 资源信息（服务端格式）
    /// </summary>
    public class ResInforBody
    {
        public string UserID;
        public string identifier;
        public string title;
        public string global_title;
        public string global_description;
        public Dictionary<string, string> global_tags = new Dictionary<string, string>();
        public Dictionary<string, string> global_kewords = new Dictionary<string, string>();
        public string language;
        public string description;
        public List<string> keywords;
        public List<string> tags;
        public Dictionary<string, string> preview;
        public object custom_properties;
        public object life_cycle;
        public object education_info;
        public object copyright;
        public Dictionary<string, List<CategoryItem>> categories;
        public List<string> coverages;
        public List<object> relations;
        public Dictionary<string, TechInfoItem> tech_info;
    }
}
