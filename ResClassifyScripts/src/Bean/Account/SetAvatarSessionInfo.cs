/*
 * JSON body pairing a session value with a path, both held as strings.
 */
using System;
using Newtonsoft.Json;

namespace ResClassify.Scripts.Bean.Account
{
    [Serializable]
    public class SetAvatarSessionInfo
    {
        [JsonProperty("session")] public String session;
        [JsonProperty("path")] public string path;
    }
}
