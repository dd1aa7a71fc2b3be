/*
 * JSON body carrying a single nick_name value, held as a string.
 */
using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Account
{
    [Serializable]
    public class UserInfoBody
    {
        [JsonProperty("nick_name")]
        public String nickName;
    }
}
