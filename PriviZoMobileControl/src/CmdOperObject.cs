namespace PriviZo.MobileControl
{
    /// <summary>
    /// ToString serializes this as-is, so each property name is a JSON key.
    /// </summary>
    public class CmdOperObject : BaseParamObject
    {
        public string session { get; set; }
        public string tool { get; set; }
        public string subtool { get; set; }
        public string oper { get; set; }
        public string value { get; set; }
    }
}
