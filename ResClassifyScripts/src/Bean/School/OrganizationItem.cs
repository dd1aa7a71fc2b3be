/*
 * Organization record read from the org_id, org_type and org_name keys, with the named org_type
 * values kept as string constants in OrganizationType.
 */
namespace ResClassify.Scripts.Bean.School
{
    public class OrganizationItem
    {
        [Newtonsoft.Json.JsonProperty("org_id")]
        public string org_id;
        [Newtonsoft.Json.JsonProperty("org_type")]
        public string org_type;
        [Newtonsoft.Json.JsonProperty("org_name")]
        public string org_name;

        public class OrganizationType
        {
            public const string NORMAL = "NORMAL"; //学校
            public const string INDEPENDENT = "INDEPENDENT"; //独立组织
            public const string COMMON = "COMMON"; //公共资源库
        }
    }
}
