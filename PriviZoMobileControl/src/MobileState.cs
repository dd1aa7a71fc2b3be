namespace PriviZo.MobileControl
{
    public class MobileState
    {
        public string uid { get; set; }
        public string state { get; set; }
    }

    /// <summary>
    /// Deserialized from the command callback; unlike CmdOperObject it has no subtool.
    /// </summary>
    public class MoRecvCmdOper
    {
        public string session { get; set; }
        public string tool { get; set; }
        public string oper { get; set; }
        public string value { get; set; }
    }
}
