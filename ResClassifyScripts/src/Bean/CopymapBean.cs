/*
 * Request bodies and reply items for copy maps, front categories, upload sessions and update logs,
 * written and read as JSON through Newtonsoft. Most fields map a snake_case key onto a camelCase
 * field through JsonProperty, and some keys land on fields with a different name, such as title on
 * name or flag on status. Body classes either take their values in a constructor or expose setters
 * that return the same object, so a request can be filled in one chained expression before it is
 * serialized.
 */
namespace ResClassify.Scripts.Bean
{
    [System.Serializable]
    public class CopyMapAuthorItem
    {
        [Newtonsoft.Json.JsonProperty("author")]
        public string author;

        /// <summary>
        /// Because this parameterized constructor is the only constructor, Newtonsoft builds the
        /// object through it when reading, matching the author key to the parameter name.
        /// </summary>
        public CopyMapAuthorItem(string author)
        {
            this.author = author;
        }
    }

    [System.Serializable]
    public class CopyMapCategoryItem
    {
        /// <summary>
        /// Catalog id and name come from catalog_id and name; categoryNodeMode has no JsonProperty,
        /// so it is read and written under its own field name.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("catalog_id")]
        public string categoryId;
        [Newtonsoft.Json.JsonProperty("name")]
        public string categoryName;

        public CategoryNodeMode categoryNodeMode;
    }

    [System.Serializable]
    public class CopyMapCoverBody
    {
        /// <summary>
        /// Constants for cover_type; the constructor stores whatever coverType it is given without
        /// comparing it to them.
        /// </summary>
        public const string COVER_TYPE_COMMON = "common";
        public const string COVER_TYPE_360 = "360";

        [Newtonsoft.Json.JsonProperty("session_id")]
        public string sessionId;
        [Newtonsoft.Json.JsonProperty("cover_dentry_id")]
        public string coverDentryId;
        [Newtonsoft.Json.JsonProperty("cover_type")]
        public string coverType;

        /// <summary>
        /// Takes all three values at once; sessionId and coverDentryId are written under the keys
        /// session_id and cover_dentry_id.
        /// </summary>
        public CopyMapCoverBody(string sessionId, string coverDentryId, string coverType)
        {
            this.sessionId = sessionId;
            this.coverDentryId = coverDentryId;
            this.coverType = coverType;
        }
    }

    [System.Serializable]
    public class CopymapDesBody
    {
        /// <summary>
        /// No JsonProperty here, so the key is the field name, description; CopyMapTitleBody does
        /// the same with title.
        /// </summary>
        public string description;

        public CopymapDesBody(string description)
        {
            this.description = description;
        }
    }

    /// <summary>
    /// One copy map as listed, with catalog_id and author read as plain strings beside its version
    /// and file name.
    /// </summary>
    [System.Serializable]
    public class CopyMapItemInfo
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string id;
        [Newtonsoft.Json.JsonProperty("name")]
        public string name;
        [Newtonsoft.Json.JsonProperty("description")]
        public string description;
        [Newtonsoft.Json.JsonProperty("cover")]
        public string cover;
        [Newtonsoft.Json.JsonProperty("cover_type")]
        public string coverType;
        /// <summary>
        /// Newtonsoft parses update_time and create_time into DateTime; a missing key leaves
        /// DateTime.MinValue, and a value that is not a date makes deserialization throw.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("update_time")]
        public System.DateTime updateTime;
        [Newtonsoft.Json.JsonProperty("create_time")]
        public System.DateTime createTime;
        [Newtonsoft.Json.JsonProperty("user_id")]
        public string userId;
        [Newtonsoft.Json.JsonProperty("version")]
        public string version;
        [Newtonsoft.Json.JsonProperty("file_name")]
        public string fileName;
        [Newtonsoft.Json.JsonProperty("catalog_id")]
        public string catalogId;
        [Newtonsoft.Json.JsonProperty("author")]
        public string author;

    }

    [System.Serializable]
    public class CopyMapShareBody
    {
        [Newtonsoft.Json.JsonProperty("share_scene")]
        public string shareSceneType;

    }

    [System.Serializable]
    public class CopyMapShareItem
    {
        [Newtonsoft.Json.JsonProperty("share_code")]
        public string shareCode;

    }

    [System.Serializable]
    public class CopyMapTitleBody
    {
        public string title;

        public CopyMapTitleBody(string title)
        {
            this.title = title;
        }
    }

    [System.Serializable]
    public class CreateCopyMapBody
    {
        /// <summary>
        /// Each field is filled through its matching Set method; fields never set stay null and,
        /// under Newtonsoft defaults, are written as JSON null rather than left out.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("session_id")]
        public string sessionId;
        [Newtonsoft.Json.JsonProperty("resource_id")]
        public string resourceId;
        [Newtonsoft.Json.JsonProperty("version")]
        public string version;
        [Newtonsoft.Json.JsonProperty("title")]
        public string title;
        [Newtonsoft.Json.JsonProperty("description")]
        public string description;
        /// <summary>
        /// The field is spelled converDentryId but is written as cover_dentry_id, the same key
        /// CopyMapCoverBody uses.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cover_dentry_id")]
        public string converDentryId;
        [Newtonsoft.Json.JsonProperty("cover_type")]
        public string coverType;
        [Newtonsoft.Json.JsonProperty("resource_dentry_id")]
        public string resourceDentryId;
        [Newtonsoft.Json.JsonProperty("author")]
        public string author;

        /// <summary>
        /// Each setter assigns one field and returns this, so calls chain; for example, new
        /// CreateCopyMapBody().SetSessionId(s).SetTitle(t) leaves every other field null.
        /// </summary>
        public CreateCopyMapBody SetSessionId(string sessionId)
        {
            this.sessionId = sessionId;
            return this;
        }

        public CreateCopyMapBody SetResourceId(string resourceId)
        {
            this.resourceId = resourceId;
            return this;
        }

        public CreateCopyMapBody SetVersion(string version)
        {
            this.version = version;
            return this;
        }

        public CreateCopyMapBody SetTitle(string title)
        {
            this.title = title;
            return this;
        }

        public CreateCopyMapBody SetDescription(string description)
        {
            this.description = description;
            return this;
        }

        public CreateCopyMapBody SetConverDentryId(string converDentryId)
        {
            this.converDentryId = converDentryId;
            return this;
        }

        public CreateCopyMapBody SetCoverType(string coverType)
        {
            this.coverType = coverType;
            return this;
        }

        public CreateCopyMapBody SetResourceDentryId(string resourceDentryId)
        {
            this.resourceDentryId = resourceDentryId;
            return this;
        }

        public CreateCopyMapBody SetAuthor(string author)
        {
            this.author = author;
            return this;
        }

    }

    [System.Serializable]
    public class CreateCopyMapItem
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string id;
        [Newtonsoft.Json.JsonProperty("name")]
        public string name;
        [Newtonsoft.Json.JsonProperty("description")]
        public string description;
        [Newtonsoft.Json.JsonProperty("cover")]
        public string cover;
        [Newtonsoft.Json.JsonProperty("url")]
        public string url;
        /// <summary>
        /// Unlike CopyMapItemInfo, the times here are kept as raw strings, so no date parsing
        /// happens and any text is accepted.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("update_time")]
        public string updateTime;
        [Newtonsoft.Json.JsonProperty("create_time")]
        public string createTime;
        [Newtonsoft.Json.JsonProperty("user_id")]
        public string userId;

    }

    /// <summary>
    /// Filter values for a category resource query, held as properties with chained setters; there
    /// are no JsonProperty attributes, so Newtonsoft would use the property names as written, and
    /// page, size and projectId stay 0 until set.
    /// </summary>
    public class FrontCategoryResFliter
    {
        public string dimensionId { get; set; }
        public string tagId { get; set; }
        public string words { get; set; }
        public int page { get; set; }
        public int size { get; set; }
        public string sorts { get; set; }
        public string type { get; set; }

        public int projectId { get; set; }

        public FrontCategoryResFliter SetDimensionId(string dimensionId)
        {
            this.dimensionId = dimensionId;
            return this;
        }

        public FrontCategoryResFliter SettagId(string tagId)
        {
            this.tagId = tagId;
            return this;
        }

        public FrontCategoryResFliter SetWords(string words)
        {
            this.words = words;
            return this;
        }

        public FrontCategoryResFliter SetType(string type)
        {
            this.type = type;
            return this;
        }


        public FrontCategoryResFliter SetPage(int page)
        {
            this.page = page;
            return this;
        }

        public FrontCategoryResFliter SetSize(int size)
        {
            this.size = size;
            return this;
        }

        public FrontCategoryResFliter SetSorts(string sorts)
        {
            this.sorts = sorts;
            return this;
        }

        public FrontCategoryResFliter SetProjectId(int proId)
		{
            projectId = proId;
            return this;
		}

    }

    public class FrontCategoryResItem
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string id;

        /// <summary>
        /// productid is lower case in JSON, while id is a separate key kept in its own field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("productid")]
        public string productId;

        /// <summary>
        /// Several keys land on fields with other names: title fills name here, and online, flag
        /// and statement below fill onlineCount, status and failInfo.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("title")]
        public string name;

        [Newtonsoft.Json.JsonProperty("format_type")]
        public string formatType;

        [Newtonsoft.Json.JsonProperty("program_type")]
        public string programType;

        [Newtonsoft.Json.JsonProperty("cover")]
        public string cover;

        [Newtonsoft.Json.JsonProperty("description")]
        public string description;

        [Newtonsoft.Json.JsonProperty("update_time")]
        public System.DateTime updateTime;

        [Newtonsoft.Json.JsonProperty("create_time")]
        public System.DateTime createTime;

        [Newtonsoft.Json.JsonProperty("author")]
        public string author;

        /// <summary>
        /// Numeric fields stay 0 when their key is absent, so a 0 in onlineCount, type, authorId or
        /// status cannot be told apart from a missing value.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("online")]
        public int onlineCount;

        /// <summary>
        /// score is read as a double, so both integer and fractional JSON numbers fit.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("score")]
        public double score;

        [Newtonsoft.Json.JsonProperty("type")]
        public int type;

        [Newtonsoft.Json.JsonProperty("authorid")]
        public int authorId;

        [Newtonsoft.Json.JsonProperty("flag")]
        public int status;

        [Newtonsoft.Json.JsonProperty("statement")]
        public string failInfo;

        [Newtonsoft.Json.JsonProperty("version")]
        public string version;
    }

    /// <summary>
    /// A smaller filter with only dimension and tag ids, using the same chained-setter style as
    /// FrontCategoryResFliter.
    /// </summary>
    public class FrontCategoryFliter
    {
        public string dimensionId { get; set; }
        public string tagId { get; set; }

        public FrontCategoryFliter SetDimensionId(string dimensionId)
        {
            this.dimensionId = dimensionId;
            return this;
        }

        public FrontCategoryFliter SetTagId(string tagId)
        {
            this.tagId = tagId;
            return this;
        }

    }

    public class FrontCategoryItem
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string id;

        [Newtonsoft.Json.JsonProperty("name")]
        public string name;

        [Newtonsoft.Json.JsonProperty("description")]
        public string description;

        /// <summary>
        /// icon is read into iconUrl; parent_id and dimension_id refer to a parent entry and to a
        /// dimension by id.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("icon")]
        public string iconUrl;

        [Newtonsoft.Json.JsonProperty("parent_id")]
        public string parentId;

        [Newtonsoft.Json.JsonProperty("dimension_id")]
        public string dimensionId;
    }

    public class FrontCategoryResUrl
    {
        [Newtonsoft.Json.JsonProperty("url")]
        public string url;
    }

    public class FrontCategoryTagItem
    {
        /// <summary>
        /// tag_dimension_id is read into tagId, not into a field named for the dimension.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("tag_dimension_id")]
        public string tagId;
        [Newtonsoft.Json.JsonProperty("business_key")]
        public string businessKey;
        [Newtonsoft.Json.JsonProperty("dimension_title")]
        public string dimensionTitle;
    }

    [System.Serializable]
    public class KeywordResponse
    {
        /// <summary>
        /// default_keyword is read into defaultKeyWord, which stays null when the key is missing.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("default_keyword")]
        public string defaultKeyWord;

    }

    [System.Serializable]
    public class NewCopyMapCatalogItem
    {
        [Newtonsoft.Json.JsonProperty("new_name")]
        public string newName;

    }

    public class SandboxWordItem
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public string id;
        [Newtonsoft.Json.JsonProperty("tag")]
        public string tag;

    }

    [System.Serializable]
    public class TargetCatalogBody
    {
        [Newtonsoft.Json.JsonProperty("target_catalog_id")]
        public string targetCatalogId;

    }

    public class UpdateLogItem
    {
        [Newtonsoft.Json.JsonProperty("name")]
        public string name;
        /// <summary>
        /// file_download_url is stored in downloadId and create_time in time, both as plain
        /// strings.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("file_download_url")]
        public string downloadId;
        [Newtonsoft.Json.JsonProperty("create_time")]
        public string time;

    }

    [System.Serializable]
    public class UpLoadInfoItem
    {
        /// <summary>
        /// Upload session reply: resource_id, session_id and version use the same key names as the
        /// CreateCopyMapBody request, and upload_host is stored in upLoadUrl.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("resource_id")]
        public string resourceId;
        [Newtonsoft.Json.JsonProperty("session_id")]
        public string sessionId;
        [Newtonsoft.Json.JsonProperty("dist_path")]
        public string distPath;
        [Newtonsoft.Json.JsonProperty("cover_dist_path")]
        public string coverDistPath;
        [Newtonsoft.Json.JsonProperty("version")]
        public string version;
        [Newtonsoft.Json.JsonProperty("upload_host")]
        public string upLoadUrl;
    }

    [System.Serializable]
    public class UrlResponseItem
    {
        /// <summary>
        /// UrlResponseItem and FrontCategoryResUrl both wrap a single url key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("url")]
        public string url;
    }
}
