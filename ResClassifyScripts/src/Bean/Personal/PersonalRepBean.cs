/*
 * Groups the JSON shapes for a personal resource space: folder create, delete and rename, upload
 * address, resource creation, listing, rename, info update, download link, move, publish request,
 * collect and transcode status. The outer class holds no data of its own; each nested class is one
 * request or one reply. The session_id and resource_id keys from the upload info also appear in
 * the create-resource and collect requests. C# field names often differ from their keys: code that
 * sets name or nodeId sends title or target_catalog_id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Personal
{
    [Serializable]
    public class PersonalRepBean
    {
        /// <summary>
        /// 创建、删除、重命名目录请求参数
        /// </summary>
        public class PersonalRepCreateRequest
        {
            [JsonProperty("name")] 
            public string name;
        }

        /// <summary>
        /// 创建、删除、重命名目录返回参数
        /// </summary>
        public class PersonalRepNodeInfo
        {
            /// <summary>
            /// Read from catalog_id, so the C# name nodeId differs from the key.
            /// </summary>
            [JsonProperty("catalog_id")]
            public string nodeId;
            [JsonProperty("name")] 
            public string name;
        }

        /// <summary>
        /// 获取上传地址返回参数
        /// </summary>
        public class PersonalResUploadInfo
        {
            [JsonProperty("resource_id")] 
            public string resId;
            [JsonProperty("session_id")]
            public string sessionId;
            [JsonProperty("dist_path")]
            public string distPath;
            /// <summary>
            /// The upload address comes from the upload_host key into upLoadUrl.
            /// </summary>
            [JsonProperty("upload_host")]
            public string upLoadUrl;
        }
        /// <summary>
        /// 创建资源请求参数
        /// </summary>
        public class PersonalResCreateRequest
        {
            [JsonProperty("title")] 
            public string title;
            [JsonProperty("session_id")]
            public string sessionId;
            [JsonProperty("resource_id")]
            public string resId;
            [JsonProperty("resource_dentry_id")]
            public string resDentryId;
            /// <summary>
            /// The format is sent as free text; nothing here limits its values.
            /// </summary>
            [JsonProperty("format_type")]
            public string formatType; 
        }
        
        /// <summary>
        /// 创建资源返回数据
        /// </summary>
        public class PersonalResCreateResponse
        {
            /// <summary>
            /// The resource id is read from the plain id key.
            /// </summary>
            [JsonProperty("id")] 
            public string resId;
            [JsonProperty("name")] 
            public string name;
            [JsonProperty("format_type")] 
            public string formatType;
            [JsonProperty("program_type")]  
            public string programType;
            [JsonProperty("description")] 
            public string description;
            /// <summary>
            /// Timestamps in this reply stay as raw strings, unlike the list reply, which parses
            /// them into DateTime.
            /// </summary>
            [JsonProperty("update_time")] 
            public string updateTime;
            [JsonProperty("create_time")] 
            public string createTime;
            [JsonProperty("user_id")] 
            public string userId;
        }
        
        /// <summary>
        /// 资源列表返回数据
        /// </summary>
        public class PersonalResListResponse
        {
            [JsonProperty("id")] 
            public string resId;
            [JsonProperty("name")] 
            public string name;
            [JsonProperty("cover")] 
            public string cover;
            [JsonProperty("format_type")] 
            public string formatType;
            [JsonProperty("program_type")] 
            public string programType;
            [JsonProperty("description")] 
            public string description;
            /// <summary>
            /// Parsed into DateTime on read. A value that isn't a readable date makes
            /// deserialization throw, and a missing key leaves DateTime.MinValue.
            /// </summary>
            [JsonProperty("update_time")] 
            public DateTime updateTime;
            [JsonProperty("create_time")] 
            public DateTime createTime;
            [JsonProperty("user_id")] 
            public string userId;
            /// <summary>
            /// Null when the tags key is missing, not an empty list.
            /// </summary>
            [JsonProperty("tags")] 
            public List<string> tags;
            [JsonProperty("creator_name")]
            public string creatorName;
            [JsonProperty("publish_status")]
            public string publishStatus;
            /// <summary>
            /// The initializer runs before the JSON is applied, so a reply without allow_share
            /// leaves this true rather than false.
            /// </summary>
            [JsonProperty("allow_share")]
            public bool allowShare = true;
        }
        
        /// <summary>
        /// 重命名资源请求参数
        /// </summary>
        public class PersonalResRenameRequest
        {
            /// <summary>
            /// Rename sends only the new title.
            /// </summary>
            [JsonProperty("title")] 
            public string title;
        }

        /// <summary>
        /// 更新资源信息请求参数
        /// </summary>
        public class PersonalResUpdateInfoRequest
        {
            [JsonProperty("title")] 
            public string title;
            [JsonProperty("description")]
            public string description;
            /// <summary>
            /// Tags go out as one string under custom_tags, not as a list.
            /// </summary>
            [JsonProperty("custom_tags")] 
            public string custom_tags;
        }

        /// <summary>
        /// 获取下载地址返回参数
        /// </summary>
        public class PersonalResUrlResponse
        {
            [JsonProperty("url")] 
            public string url;
        }
        
        /// <summary>
        /// 移动资源请求参数
        /// </summary>
        public class PersonalResMoveRequest
        {
            /// <summary>
            /// The target folder id is written under target_catalog_id.
            /// </summary>
            [JsonProperty("target_catalog_id")] 
            public string nodeId;
        }

        /// <summary>
        /// 申请发布资源请求
        /// </summary>
        public class PersonalResApplyResRequest
        {
            /// <summary>
            /// The name field is written under the title key.
            /// </summary>
            [JsonProperty("title")]
            public string name;  
            [JsonProperty("description")]
            public string description;
            /// <summary>
            /// The tag id is a single string, so only one tag id fits per request.
            /// </summary>
            [JsonProperty("tag_id")]
            public string tagId;
            [JsonProperty("custom_tags")]
            public string customTags;
        }
        
        /// <summary>
        /// 申请发布资源返回参数
        /// </summary>
        public class PersonalResApplyResResponse
        {
            /// <summary>
            /// The publish request's id, read from the plain id key.
            /// </summary>
            [JsonProperty("id")] 
            public string publishResId;
        }

        /// <summary>
        /// 收藏资源返回参数
        /// </summary>
        public class PersonalResCollectResponse
        {
            /// <summary>
            /// Read from new_resource_id into collectResId.
            /// </summary>
            [JsonProperty("new_resource_id")] 
            public string collectResId;
        }

        /// <summary>
        /// 收藏资源请求参数
        /// </summary>
        public class PersonalResCollectRequest
        {
            /// <summary>
            /// Source resource id, sent under source_resource_id. The other fields repeat the keys
            /// of PersonalResCreateRequest plus catalog_id.
            /// </summary>
            [JsonProperty("source_resource_id")] 
            public string sourceResId;   
            [JsonProperty("catalog_id")]
            public string catalogId;
            [JsonProperty("session_id")]
            public string sessionId;
            [JsonProperty("resource_id")]
            public string resId;
            [JsonProperty("resource_dentry_id")]
            public string resDentryId;
            [JsonProperty("title")]
            public string title;
            [JsonProperty("format_type")]
            public string formatType;
        }

        /// <summary>
        /// 检测云转码状态返回参数
        /// </summary>
        public class TransUploadResult
        {
            /// <summary>
            /// 转码状态SUCCESS为成功
            /// </summary>
            [JsonProperty("status")]
            public string Status;
        }
    }
}
