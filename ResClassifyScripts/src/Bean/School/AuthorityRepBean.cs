/*
 * Groups the JSON shapes for school and authority resource work as nested classes of
 * AuthorityRepBean, which holds no data itself. They cover schools, education and resource
 * categories, shared and submitted resources, the upload handshake and its request, and resource
 * replies. Keys are mapped by JsonProperty, often onto fields with other names, and every time
 * value is kept as a string, so nothing is parsed on read.
 */
namespace ResClassify.Scripts.Bean.School
{
    public class AuthorityRepBean
    {
        public class SchoolInfo
        {
            /// <summary>
            /// school_id and school_name are the same keys that SchoolItem reads.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("school_id")]
            public string id;
            [Newtonsoft.Json.JsonProperty("school_name")]
            public string name;
        }

        public class EduCategoryInfo
        {
            /// <summary>
            /// target_code_path is read into code and target_name into name.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("target_code_path")]
            public string code;
            [Newtonsoft.Json.JsonProperty("target_name")]
            public string name;
        }

        public class CategoryInfo
        {
            /// <summary>
            /// Uses the same id, name, description and icon keys as FrontCategoryItem, but icon
            /// stays icon here.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("id")]
            public string id;
            [Newtonsoft.Json.JsonProperty("name")]
            public string name;
            [Newtonsoft.Json.JsonProperty("description")]
            public string description;
            [Newtonsoft.Json.JsonProperty("icon")]
            public string icon;
        }

        public class ShareResInfo
        {
            /// <summary>
            /// title, description, custom_tags and pattern_path are read into name, des, tag and
            /// category; AuthorityUpLoadRequestBean writes the same keys under other field names.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("school_id")]
            public string schoolId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("description")]
            public string des;
            [Newtonsoft.Json.JsonProperty("custom_tags")]
            public string tag;
            [Newtonsoft.Json.JsonProperty("pattern_path")]
            public string category;
        }

        public class SchoolSubmitInfo
        {
            /// <summary>
            /// id is read into resId and title into name, as in AuthorityRepResInfo; update_time
            /// stays a string.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("id")]
            public string resId;
            [Newtonsoft.Json.JsonProperty("title")]
            public string name;
            [Newtonsoft.Json.JsonProperty("format_type")]
            public string formatType;
            [Newtonsoft.Json.JsonProperty("program_type")]
            public string programType;
            [Newtonsoft.Json.JsonProperty("cover")]
            public string cover;
            [Newtonsoft.Json.JsonProperty("update_time")]
            public string updateTime;
        }

        public class AuthorityRepResInfo
        {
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
            /// <summary>
            /// creator is read into creatorId, while AuthorityResResponseBean carries user_id
            /// instead.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("creator")]
            public string creatorId;
        }

        [System.Serializable]
        public class AuthorityUpLoadInfo
        {
            /// <summary>
            /// Upload handshake reply: resource_id and session_id use the same keys that
            /// AuthorityUpLoadRequestBean sends, next to the upload_host and dist_path strings.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("resource_id")]
            public string resourceId;
            [Newtonsoft.Json.JsonProperty("session_id")]
            public string sessionId;
            [Newtonsoft.Json.JsonProperty("upload_host")]
            public string upLoadHost;
            [Newtonsoft.Json.JsonProperty("dist_path")]
            public string distPath;
        }

        public class AuthorityUpLoadRequestBean
       {
          /// <summary>
          /// Every field is a plain string set directly, with no setters or constructor; fields
          /// left unset are serialized as null under Newtonsoft defaults.
          /// </summary>
          [Newtonsoft.Json.JsonProperty("school_id")]
          public string schoolId;
          [Newtonsoft.Json.JsonProperty("session_id")]
          public string sessionId;
          [Newtonsoft.Json.JsonProperty("resource_id")]
          public string resourceId;
          [Newtonsoft.Json.JsonProperty("resource_dentry_id")]
          public string resourceDentryId;
          [Newtonsoft.Json.JsonProperty("title")]
          public string title;
          [Newtonsoft.Json.JsonProperty("description")]
          public string description;
          [Newtonsoft.Json.JsonProperty("custom_tags")]
          public string customTags;
          [Newtonsoft.Json.JsonProperty("pattern_path")]
          public string patternPath;
          [Newtonsoft.Json.JsonProperty("format_type")]
          public string formatType;
       }

       public class AuthorityResResponseBean
       {
          /// <summary>
          /// Unlike the other resource replies here, the name comes from the name key, not from
          /// title.
          /// </summary>
          [Newtonsoft.Json.JsonProperty("id")]
          public string resId;
          [Newtonsoft.Json.JsonProperty("name")]
          public string name;
          [Newtonsoft.Json.JsonProperty("format_type")]
          public string formatType;
          [Newtonsoft.Json.JsonProperty("program_type")]
          public string programType;
          [Newtonsoft.Json.JsonProperty("description")]
          public string description;
          [Newtonsoft.Json.JsonProperty("update_time")]
          public string updateTime;
          [Newtonsoft.Json.JsonProperty("create_time")]
          public string createTime;
          [Newtonsoft.Json.JsonProperty("user_id")]
          public string userId;
       }

    }
}
