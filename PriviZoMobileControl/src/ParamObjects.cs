using Newtonsoft.Json;

namespace PriviZo.MobileControl
{
    public class AccountObject : BaseParamObject
    {
        public string token { get; set; }
        public string mackey { get; set; }
        public string orgname { get; set; }
        public string serverTime { get; set; }
        public long loginTick { get; set; }
    }

    public abstract class BaseParamObject
    {
        /// <summary>
        /// Every parameter object serializes itself here, so property names are the keys that
        /// SetParamJson sends.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// Envelope for the SDK: type holds the ParamType name, and param is serialized inline as a
    /// nested object.
    /// </summary>
    public class JsonPacket : BaseParamObject
    {
        public string type { get; set; }
        public object param { get; set; }
    }

    public class ServerHostObject : BaseParamObject
    {
        public string uc_host { get; set; }
        public string cs_host { get; set; }
        public string cs_cdnhost { get; set; }
        public string qr_prochost { get; set; }
        public string server_managerhost { get; set; }
        public string server_resmgrhost { get; set; }
    }
}
