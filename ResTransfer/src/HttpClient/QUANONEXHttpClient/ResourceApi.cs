/*
 * Talks to the resource service in three ways. It wraps upload, relation and category requests
 * from QUANONEXRequestInterface in callbacks. It makes blocking HttpWebRequest calls to delete
 * stored files and to fetch category tags. It converts between the body types (ResInforBody,
 * ResCategoryBody, ResListBody) and the in-app ResourceInfoData, CategoryInfoData and
 * ResListInfoData. GetCategoryTags runs GetTags inside its own callback, and GetResRelationsList
 * calls itself for each newly found related resource, sharing one task list across the recursion.
 * The GetEnable* helpers pick a usable file location, tech item or preview from a
 * ResourceInfoData, with IsLocationEnable as the common filter.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using ResTransfer.Common.RequestInterface;
namespace ResTransfer.HttpClient.QUANONEXHttpClient
{
    public class ResourceApi
    {
        /// <summary>
        /// Filled lazily by Instance on first read. The field is public, so assigning it replaces
        /// the shared object.
        /// </summary>
        public static ResourceApi instance;
        /// <summary>
        /// Base address that GetTags puts in front of the tag query path.
        /// </summary>
        private string m_strTagHost = "http://tags.beta.example/";

        public static ResourceApi Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ResourceApi();
                }
                return instance;
            }
        }

        public delegate void GetUploadResponceFinish(UploadResponceBody info);
        /// <summary>
        /// The literal uuid "none" makes the update flag false; any other value, an empty string
        /// included, sets it true. The result is forwarded only when finished was given.
        /// </summary>
        public void SendUploadRequest(string strUuid, string strUserID, string strCoverage,
            GetUploadResponceFinish finished = null)
        {
            bool bUpdateReource = strUuid != "none";
            QUANONEXRequestInterface.UploadRequest(strUuid, strUserID, strCoverage, bUpdateReource, (UploadResponceBody info) =>
            {
                if (finished != null)
                    finished(info);
            });
        }

        public delegate void GetDownloadResponFinished(DownloadResponceBody info);
        public delegate void GetResRelationIDsFinished(List<string> listID);
        public delegate void GetTagsFinished(Dictionary<string, List<string>> dicTags);
        /// <summary>
        /// Collects the IDs of resources related to strResourceID, following each relation depth
        /// first through further requests. listTask is shared by every level of the recursion: an
        /// ID already in it is listed but not requested again, which stops cycles such as A to B to
        /// A. A child's ID is removed once its own subtree has reported. When finished is null the
        /// request is still sent, but its result is dropped and no recursion happens. A null result
        /// reports null.
        /// </summary>
        public void GetResRelationsList(List<string> listTask, string strResourceID,
            string strCoverage, string strProp, GetResRelationIDsFinished finished = null)
        {
            if (!listTask.Contains(strResourceID))
            {
                listTask.Add(strResourceID);
            }
            List<string> listID = new List<string>();
            QUANONEXRequestInterface.GetResRelations(strResourceID, "0", "100", strCoverage, strProp, (ResListInfoData restult) =>
            {
                if (finished != null && restult != null)
                {
                    if (restult.listRes.Count > 0)
                    {
                        // Tracks whether any child request was started. If none was, this level
                        // reports its direct IDs once after the loop; otherwise reporting is left
                        // to the child callbacks.
                        bool bChildStarted = false;
                        for (int i = 0; i < restult.listRes.Count; i++)
                        {
                            ResourceInfoData infoData = restult.listRes[i];
                            listID.Add(infoData.ResourceID);

                            if (!listTask.Contains(infoData.ResourceID))
                            {
                                listTask.Add(infoData.ResourceID);
                                bChildStarted = true;
                                // Each child completion appends that child's IDs and calls
                                // finished with listID as it stands. Example: A relates to B and
                                // C, both with no relations. A's listID is [B, C], and finished is
                                // called once when B reports and again when C reports, each time
                                // with [B, C]. A child that reports null is ignored.
                                GetResRelationsList(listTask, infoData.ResourceID, strCoverage, strProp, (List<string> ret) =>
                                {
                                    if (ret != null)
                                    {
                                        listTask.Remove(infoData.ResourceID);

                                        listID.AddRange(ret);
                                        finished(listID);
                                    }
                                });
                            }
                        }
                        if (!bChildStarted)
                        {
                            finished(listID);
                        }
                    }
                    else
                    {
                        // An empty relation list ends this branch. The ID leaves listTask, so it
                        // can be requested again later, and an empty list is reported.
                        listTask.Remove(strResourceID);

                        finished(listID);
                    }
                }
                else if (finished != null)
                {
                    finished(null);
                }
            });
        }

        /// <summary>
        /// Sends a blocking DELETE for strPath on the host from ResTransferCompontent.GetCSHost,
        /// with the session as a query value and a 180000 ms (3 minute) timeout. Returns the
        /// response body read as UTF-8. On any exception it returns the exception's message
        /// instead, so the returned text alone does not tell success from failure.
        /// </summary>
        public string DeleteFilesFromCs(string strPath, string strSession)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                string.Format("{0}/v0.1/static/{1}?&session={2}", ResTransferCompontent.Instance.GetCSHost(), strPath, strSession));
            request.ContentType = "application/json";
            request.Method = "DELETE";
            request.Timeout = 180000;
            string strRetInfo = "";
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        strRetInfo = reader.ReadToEnd();

                    response.Close();
                    stream.Flush();
                    stream.Close();
                    stream.Dispose();
                }
            }
            catch (Exception ex)
            {
                strRetInfo = ex.Message;
                request.Abort();
                return strRetInfo;
            }
            request.Abort();
            return strRetInfo;
        }

        /// <summary>
        /// Requests the "VT" categories under strCategoryID and maps each category title to the tag
        /// names of its nd_code. GetTags runs synchronously inside the callback, one HTTP round
        /// trip per category. The callback gets null when the result is null or not IsSuccess.
        /// </summary>
        public void GetCategoryTags(string strCategoryID, GetTagsFinished finished = null)
        {
            Dictionary<string, List<string>> dicTags = new Dictionary<string, List<string>>();
            QUANONEXRequestInterface.GetResCategory("VT", strCategoryID, "0", "20", "", (CategoryInfoData result) =>
            {
                if (result != null && result.IsSuccess)
                {
                    for (int i = 0; i < result.listCategory.Count; i++)
                    {
                        List<string> tags = GetTags(result.listCategory[i].nd_code);
                        // A category whose only tag is the one literal tag here is left out. An
                        // empty tag list, from GetTags failing or finding none, still passes
                        // because Count is 0. Two categories with the same title would make
                        // Dictionary.Add throw.
                        if (tags.Count != 1 || tags[0] != "手动输入")
                        {
                            dicTags.Add(result.listCategory[i].title, tags);
                        }
                    }
                    if (finished != null)
                        finished(dicTags);
                }
                else if (finished != null)
                {
                    finished(null);
                }
            });
        }

        /// <summary>
        /// Blocking GET of up to 100 tag relations for a category code, returning their tag_name
        /// values in response order. Any exception, from the network, the JSON parse or a missing
        /// items list, returns the tags gathered so far. That is usually an empty list and never
        /// null.
        /// </summary>
        public List<string> GetTags(string strCategoryID)
        {
            List<string> listTags = new List<string>();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                string.Format("{0}/v0.1/tags/category_rel?category_code={1}&page_size=100", m_strTagHost, strCategoryID));
            request.ContentType = "application/json";
            request.Method = "GET";
            request.Timeout = 180000;
            string strRetInfo = "";
            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream stream = response.GetResponseStream();
                using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                    strRetInfo = reader.ReadToEnd();

                TagsBody tagsBody = JsonConvert.DeserializeObject<TagsBody>(strRetInfo);
                for (int i = 0; i < tagsBody.items.Count; i++)
                {
                    listTags.Add(tagsBody.items[i].tag_name);
                }

                response.Close();
                stream.Flush();
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                strRetInfo = ex.Message;
                request.Abort();
                return listTags;
            }
            request.Abort();
            return listTags;
        }

        /// <summary>
        /// Returns the greatest taxoncode, by string.CompareTo, among all items in all category
        /// groups that start with "RC" or "$R". Both prefixes feed the same result, so an "RC" code
        /// and a "$R" code compete with each other. Example: "RC01" and "RC0103" give "RC0103",
        /// since the longer code with the same start sorts later. Returns "" when no code has
        /// either prefix.
        /// </summary>
        public string GetChildCategory(ResourceInfoData resData)
        {
            string strEndChildCategory = "";
            foreach (KeyValuePair<string, List<CategoryItem>> kv in resData.categoryInfo)
            {
                List<CategoryItem> listCategroy = kv.Value;
                for (int i = 0; i < listCategroy.Count; i++)
                {
                    CategoryItem item = listCategroy[i];
                    //subject对应category的id
                    if (item.taxoncode.StartsWith("RC"))
                    {
                        if (strEndChildCategory == "")
                        {
                            strEndChildCategory = item.taxoncode;
                        }
                        else if (strEndChildCategory.CompareTo(item.taxoncode) < 0)
                        {
                            //后面的是子分类
                            strEndChildCategory = item.taxoncode;
                        }
                    }

                    //学段对应category的id
                    if (item.taxoncode.StartsWith("$R"))
                    {
                        if (strEndChildCategory == "")
                        {
                            strEndChildCategory = item.taxoncode;
                        }
                        else if (strEndChildCategory.CompareTo(item.taxoncode) < 0)
                        {
                            //后面的是子分类
                            strEndChildCategory = item.taxoncode;
                        }
                    }

                }
            }

            return strEndChildCategory;
        }

        /// <summary>
        /// Suggests a name for strResName from the titles in listRes, or returns "" when no title
        /// starting with strResName yields one. The scan stops at the first title that does, so
        /// list order decides the result, not the highest suffix. Examples: ["Room"] gives
        /// "Room_1"; ["Room_2"] gives "Room_3"; ["Room_a"] gives "" because "a" is not a number.
        /// </summary>
        public string GetUniqueNewName(string strResName, List<ResourceInfoData> listRes)
        {
            string strResReallyName = "";
            for (int i = 0; i < listRes.Count; i++)
            {
                string strTmpResName = listRes[i].title;
                if (strTmpResName.StartsWith(strResName))
                {
                    //第一次重复
                    if (strResName == strTmpResName)
                    {
                        strResReallyName = strResName + "_1";
                        break;
                    }
                    else
                    {
                        // Replace removes every occurrence of strResName, not just the prefix. For
                        // "Room_2" this leaves "_2", which splits into "" and "2", so the last
                        // part is the old suffix.
                        strTmpResName = strTmpResName.Replace(strResName, "");

                        string[] strNameArray = strTmpResName.Split('_');
                        int n;
                        // Together the checks accept only an optional sign and digits. IsNumeric
                        // rejects " 3", which TryParse would take, and TryParse rejects "1.5" and
                        // "", which IsNumeric passes.
                        if (strNameArray.Length >= 2
                        && IsNumeric(strNameArray[strNameArray.Length - 1])
                        && int.TryParse(strNameArray[strNameArray.Length - 1], out n)
                        )
                        {
                            n++;

                            strResReallyName = strResName + "_" + n;
                            break;
                        }
                    }
                }
            }

            return strResReallyName;
        }

        /// <summary>
        /// Every part of the pattern is optional, so "", "+", "." and "-1.5" all match.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^[+-]?\d*[.]?\d*$");
        }

        /// <summary>
        /// Passes a non-empty location that does not end in ".pkg" or ".pkg" plus one character,
        /// and does not contain the temp resource folder. When ".pkg" is absent, LastIndexOf gives
        /// -1, which is below Length - 5 only for 5 or more characters, so shorter locations fail.
        /// Examples: "a/b.zip" passes (-1 &lt; 2), and "a/b.pkg" fails (3 &lt; 2 is false).
        /// </summary>
        public bool IsLocationEnable(string location)
        {
            return !string.IsNullOrEmpty(location) && location.LastIndexOf(".pkg") < location.Length - 5 && location.IndexOf("/quanonex/resource/temp") < 0;
        }

        /// <summary>
        /// Returns the location of the strFileTag tech item when IsLocationEnable accepts it.
        /// Otherwise it returns the first acceptable location from a platform fallback list, or ""
        /// when none qualifies. On Android the order is "href" (only if it contains ".mp3", any
        /// case), then "android", then "source". On every other platform it is "source", "href",
        /// "pc", "pc_LOD0", "config". PlatForm must equal the ANDROID enum name exactly to take the
        /// Android path.
        /// </summary>
        public string GetEnableFilePath(ResourceInfoData resInforData, string PlatForm, string strFileTag)
        {
            //优先用要匹配类型
            string location = "";
            TechInfoItem item;
            if (resInforData.techInfoData.TryGetValue(strFileTag, out item))
            {
                location = (IsLocationEnable(item.location) ? item.location : "");
            }

            if (string.IsNullOrEmpty(location))
            {
                if (ResPlatform.ANDROID.ToString() == PlatForm)
                {
                    item = resInforData.GetTeckInfoItemByKey("href");
                    if (item != null && IsLocationEnable(item.location) && item.location.ToLower().Contains(".mp3"))
                    {
                        return item.location;
                    }

                    item = resInforData.GetTeckInfoItemByKey("android");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }

                    item = resInforData.GetTeckInfoItemByKey("source");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }
                }
                else
                {
                    item = resInforData.GetTeckInfoItemByKey("source");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }

                    item = resInforData.GetTeckInfoItemByKey("href");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }

                    item = resInforData.GetTeckInfoItemByKey("pc");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }


                    item = resInforData.GetTeckInfoItemByKey("pc_LOD0");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }

                    item = resInforData.GetTeckInfoItemByKey("config");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item.location;
                    }
                }
            }

            return location;
        }

        /// <summary>
        /// Same selection as GetEnableFilePath, but returns the item. When no fallback qualifies,
        /// it returns the strFileTag item even if its location failed the check, or null when that
        /// key is absent. Callers must therefore check the location themselves.
        /// </summary>
        public TechInfoItem GetEnableTechInfor(ResourceInfoData resInforData, string PlatForm, string strFileTag)
        {
            //优先用要匹配类型
            string location = "";
            Dictionary<string, TechInfoItem> listTech = resInforData.techInfoData;
            TechInfoItem item = null;
            if (listTech.TryGetValue(strFileTag, out item))
            {
                location = (IsLocationEnable(item.location) ? item.location : "");
            }
            // Saved here because item is reused by the fallback lookups below.
            TechInfoItem matchedItem = item;

            if (string.IsNullOrEmpty(location))
            {
                if (ResPlatform.ANDROID.ToString() == PlatForm)
                {
                    item = resInforData.GetTeckInfoItemByKey("href");
                    if (item != null && IsLocationEnable(item.location) && item.location.ToLower().Contains(".mp3"))
                    {
                        return item;
                    }

                    item = resInforData.GetTeckInfoItemByKey("android");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }

                    item = resInforData.GetTeckInfoItemByKey("source");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }
                }
                else
                {
                    item = resInforData.GetTeckInfoItemByKey("source");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }

                    item = resInforData.GetTeckInfoItemByKey("href");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }

                    item = resInforData.GetTeckInfoItemByKey("pc");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }


                    item = resInforData.GetTeckInfoItemByKey("pc_LOD0");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }

                    item = resInforData.GetTeckInfoItemByKey("config");
                    if (item != null && IsLocationEnable(item.location))
                    {
                        return item;
                    }
                }
            }

            return matchedItem;
        }

        /// <summary>
        /// Picks a preview value, strips "${ref-path}" and turns "?size=" into "&amp;size=".
        /// Entries are visited in the map's enumeration order, and each key is tested for
        /// strFileTag, then "png", then "cover". So an earlier "cover" key wins over a later key
        /// containing strFileTag.
        /// </summary>
        public string GetEnablePriview(ResourceInfoData resInforData, string strFileTag)
        {
            string enablePriview = "";
            foreach (KeyValuePair<string, string> kv in resInforData.preview)
            {
                if (kv.Key.Contains(strFileTag))
                {
                    enablePriview = kv.Value.Replace("${ref-path}", "");
                    break;
                }
                else if (kv.Key.Contains("png"))
                {
                    enablePriview = kv.Value.Replace("${ref-path}", "");
                    break;
                }
                else if (kv.Key.Contains("cover"))
                {
                    enablePriview = kv.Value.Replace("${ref-path}", "");
                    break;
                }
            }

            // Also reached when a matched value is empty after stripping. The preview map must
            // hold at least one entry here, since First throws on an empty one.
            if (enablePriview == "")
            {
                enablePriview = resInforData.preview.First().Value.Replace("${ref-path}", "");
            }

            // Example: "img.png?size=80" becomes "img.png&size=80".
            if (enablePriview.Contains("?size="))
            {
                enablePriview = enablePriview.Replace("?size=", "&size=");
            }

            return enablePriview;
        }

        /// <summary>
        /// Builds a ResInforBody from a ResourceInfoData; null in gives null out. Most members are
        /// assigned directly. Tag and keyword groups are flattened into strings, and tech_info gets
        /// prefixed copies.
        /// </summary>
        public ResInforBody ChangeToResInfoBody(ResourceInfoData data)
        {
            if (data == null)
            {
                return null;
            }

            ResInforBody body = new ResInforBody();
            body.UserID = data.UserID;
            body.identifier = data.ResourceID;

            body.title = data.title;
            body.global_title = data.globalTitle;
            body.global_description = data.globalDescription;

            Dictionary<string, string> global_tags = new Dictionary<string, string>();
            // Each tag list becomes a bracketed, comma-separated string of quoted values: a and b
            // give ["a","b"], and an empty list gives []. Values are not escaped, so one
            // containing a comma or a double quote does not split back the same in
            // ChangeToResourceInfoData.
            foreach (KeyValuePair<string, List<string>> kv in data.globalTags)
            {
                string strTags = "";
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    strTags += ("\"" + kv.Value[i] + "\"");
                    if (i != kv.Value.Count - 1)
                    {
                        strTags += ",";
                    }
                }
                strTags = "[" + strTags + "]";
                global_tags.Add(kv.Key, strTags);
                // Assigned inside the loop, so with no tag groups body.global_tags keeps whatever
                // value a new ResInforBody starts with.
                body.global_tags = global_tags;
            }

            Dictionary<string, string> global_kewords = new Dictionary<string, string>();
            foreach (KeyValuePair<string, List<string>> kv in data.globalKewords)
            {
                string strKewords = "";
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    strKewords += ("\"" + kv.Value[i] + "\"");
                    if (i != kv.Value.Count - 1)
                    {
                        strKewords += ",";
                    }
                }
                strKewords = "[" + strKewords + "]";

                // The first key goes into the map body starts with. After the assignment below,
                // later keys go into global_kewords, where the indexer write stores the same value
                // again.
                body.global_kewords.Add(kv.Key, strKewords);

                global_kewords[kv.Key] = strKewords;
                body.global_kewords = global_kewords;
            }

            body.language = data.language;
            body.description = data.discription;
            body.keywords = data.keywords;
            body.tags = data.tags;
            body.preview = data.preview;
            body.custom_properties = data.customProperties;
            body.preview = data.preview;
            body.life_cycle = data.lifeCycle;
            body.education_info = data.educationInfo;
            body.copyright = data.copyright;
            body.categories = data.categoryInfo;
            body.coverages = data.coverages;
            body.relations = data.relations;

            // body.tech_info holds copies of data's items, so the prefix added here leaves data's
            // locations as they are. The StartsWith check keeps a location that has it already
            // from getting it twice.
            body.tech_info = data.techInfoData?.ToDictionary(kv => kv.Key, kv => new TechInfoItem { location = kv.Value.location });
            if (body.tech_info != null)
            {
                foreach (KeyValuePair<string, TechInfoItem> kv in body.tech_info)
                {
                    if (!kv.Value.location.StartsWith("${ref-path}"))
                    {
                        kv.Value.location = "${ref-path}" + kv.Value.location;
                    }
                }
            }

            return body;
        }

        /// <summary>
        /// Reverses ChangeToResInfoBody; null in gives null out. Each bracketed string is trimmed
        /// of brackets, split on commas and stripped of double quotes. So ["a","b"] gives a and b,
        /// while [] gives a list holding one empty string.
        /// </summary>
        public ResourceInfoData ChangeToResourceInfoData(ResInforBody body)
        {
            if (body == null)
            {
                return null;
            }

            ResourceInfoData resData = new ResourceInfoData();
            resData.ResourceID = body.identifier;
            resData.UserID = body.UserID;
            resData.title = body.title;
            resData.globalTitle = body.global_title;
            resData.globalDescription = body.global_description;

            if (body.global_tags != null)
            {
                foreach (KeyValuePair<string, string> kv in body.global_tags)
                {
                    string[] strGlobalTags = kv.Value.TrimStart('[').TrimEnd(']').Split(',');

                    List<string> listTags = new List<string>();
                    for (int i = 0; i < strGlobalTags.Length; i++)
                    {
                        string strTag = strGlobalTags[i];
                        strTag = strTag.Replace("\"", "");
                        listTags.Add(strTag);
                    }

                    // Needs resData.globalTags to exist already. Keys come from a dictionary, so
                    // they do not repeat here.
                    resData.globalTags.Add(kv.Key, listTags);
                }
            }

            if (body.global_kewords != null)
            {
                foreach (KeyValuePair<string, string> kv in body.global_kewords)
                {
                    string[] strGlobalKewords = kv.Value.TrimStart('[').TrimEnd(']').Split(',');

                    List<string> listKewords = new List<string>();
                    for (int i = 0; i < strGlobalKewords.Length; i++)
                    {
                        string strKeward = strGlobalKewords[i];
                        strKeward = strKeward.Replace("\"", "");
                        listKewords.Add(strKeward);
                    }

                    resData.globalKewords.Add(kv.Key, listKewords);
                }
            }

            resData.language = body.language;
            resData.discription = body.description;
            resData.keywords = body.keywords;
            resData.tags = body.tags;
            resData.preview = body.preview;
            resData.customProperties = body.custom_properties;
            resData.lifeCycle = body.life_cycle;
            resData.educationInfo = body.education_info;
            resData.copyright = body.copyright;
            resData.categoryInfo = body.categories;
            resData.coverages = body.coverages;
            resData.relations = body.relations;

            // The prefix is stripped in place on body's own items, and that same dictionary
            // becomes resData.techInfoData, so the body passed in changes too. Replace removes
            // every "${ref-path}", not only the leading one.
            if (body.tech_info != null)
            {
                foreach (KeyValuePair<string, TechInfoItem> kv in body.tech_info)
                {
                    if (kv.Value.location.StartsWith("${ref-path}"))
                        kv.Value.location = kv.Value.location.Replace("${ref-path}", "");
                }
                resData.techInfoData = body.tech_info;
            }

            return resData;
        }

        /// <summary>
        /// total must be a decimal integer string; int.Parse throws on null or other text. A null
        /// listCategory leaves the list that CategoryInfoData starts with.
        /// </summary>
        public CategoryInfoData ChageToCategoryData(ResCategoryBody body)
        {
            if (body == null)
            {
                return null;
            }

            CategoryInfoData resData = new CategoryInfoData();
            resData.nTotal = int.Parse(body.total);
            if (body.listCategory != null)
            {
                resData.listCategory = body.listCategory;
            }

            return resData;
        }

        /// <summary>
        /// Same total rule as ChageToCategoryData. Items are converted one by one with
        /// ChangeToResourceInfoData, so a null item becomes a null entry in listRes.
        /// </summary>
        public ResListInfoData ChageToResListData(ResListBody body)
        {
            if (body == null)
            {
                return null;
            }

            ResListInfoData restData = new ResListInfoData();
            restData.nTotal = int.Parse(body.total);
            if (body.items != null)
            {
                for (int i = 0; i < body.items.Count; i++)
                {
                    restData.listRes.Add(ChangeToResourceInfoData(body.items[i]));
                }
            }

            return restData;
        }
    }
}
