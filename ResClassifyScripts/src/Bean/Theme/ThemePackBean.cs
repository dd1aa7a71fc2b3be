/*
 * Request and reply shapes for theme packs, nested in ThemePackBean, covering pack creation,
 * pinning, adding, collecting and checking resources, and cover changes. Each field is bound to a
 * snake_case key by JsonProperty. The list fields start as empty lists, so a new request can be
 * filled with Add, and until items are added it serializes to an empty array rather than null.
 */
using System.Collections.Generic;

namespace ResClassify.Scripts.Bean.Theme
{
    public class ThemePackBean {
        /// <summary>
        /// 创建主题包REQ
        /// </summary>
        public class ThemePackCreateRequest
        {
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
        }

        /// <summary>
        /// 主题包信息接口返回值(也用于GetAll)
        /// </summary>
        public class ThemePackNodeInfo
        {
            /// <summary>
            /// theme_package_id is read into themePackNodeId, the same id that the request classes
            /// send under that key.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("theme_package_id")]
            public string themePackNodeId;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            /// <summary>
            /// sticky is read into stick; a missing key leaves it false.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("sticky")]
            public bool stick;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
        }

        /// <summary>
        /// 置顶主题包REQ
        /// </summary>
        public class ThemePackStickRequest
        {
            /// <summary>
            /// be_stickied is written from isStick, so false is sent explicitly rather than left
            /// out.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("be_stickied")]
            public bool isStick;
        }

        /// <summary>
        /// 添加资源到主题包REQ
        /// </summary>
        public class ThemePackAddResRequest
        {
            /// <summary>
            /// Pairs one pack id with many resource ids, the reverse of ThemePackCollectResRequest,
            /// which pairs one resource id with many pack ids.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("theme_package_id")]
            public string themePackNodeId;
            [Newtonsoft.Json.JsonProperty("resource_ids")]
            public List<string> resIds = new List<string>();
        }

        /// <summary>
        /// 收藏资源或从主题包内删除资源REQ
        /// </summary>
        public class ThemePackCollectResRequest
        {
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("theme_package_ids")]
            public List<string> themePackIds = new List<string>();
        }

        /// <summary>
        /// 获取主题包资源列表返回值
        /// </summary>
        public class ThemePackResListResponse
        {
            /// <summary>
            /// The resource title is read into name; the time values stay strings.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
            [Newtonsoft.Json.JsonProperty("create_time")]
            public string createTime;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
        }

        /// <summary>
        /// 更换主题包封面REQ
        /// </summary>
        public class ThemePackChangeIconRequest
        {
            /// <summary>
            /// be_empty is sent from isEmpty alongside one resource id and a list of pack ids;
            /// false is written when it is left unset.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("be_empty")]
            public bool isEmpty;
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("theme_package_ids")]
            public List<string> themePackIds = new List<string>();
        }

        /// <summary>
        /// 检查资源是否已添加到主题包内REQ
        /// </summary>
        public class ThemePackCheckResRequest
        {
            /// <summary>
            /// Only resource ids are sent here; ThemeApiService passes the pack id separately as a
            /// path value.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("resource_ids")]
            public List<string> resIds = new List<string>();
        }

        /// <summary>
        /// 检查资源是否已添加到主题包内返回值
        /// </summary>
        public class ThemePackCheckResResponse
        {
            /// <summary>
            /// Each reply entry pairs one resource id with have_been_added, which is read into
            /// isAdded.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("have_been_added")]
            public bool isAdded;
        }
    }
}
