/*
 * Receives an upload reply from JSON: ids for the stored entry, its service, parent and inode,
 * plus path, names, numeric type, scope, hit and flag values, and three timestamps kept as raw
 * long numbers. Each field is filled only from the key in its JsonProperty, so a key missing from
 * the reply leaves that field null or zero.
 */
using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Account
{
    [Serializable]
    public class UpLoadResponseInfo
    {
        [JsonProperty("dentry_id")] public string dentryId;
        [JsonProperty("service_id")] public string serviceId;
        [JsonProperty("parent_id")] public string parentId;
        [JsonProperty("path")] public string path;
        [JsonProperty("type")] public int type;
        [JsonProperty("inode_id")] public string inodeId;
        [JsonProperty("name")] public string name;
        [JsonProperty("other_name")] public string otherName;
        [JsonProperty("scope")] public int scope;
        [JsonProperty("uid")] public long uid;
        [JsonProperty("hits")] public int hits;
        [JsonProperty("create_at")] public long createAt;
        [JsonProperty("update_at")] public long updateAt;
        [JsonProperty("expire_at")] public long expireAt;
        [JsonProperty("flag")] public int flag;
    }
}
