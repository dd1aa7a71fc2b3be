namespace PriviZo.MobileControl
{
    /// <summary>
    /// Property names double as JSON keys through the inherited ToString.
    /// </summary>
    public class MobileBrush : BaseParamObject
    {
        public string oper { get; set; }
        public string value { get; set; }
    }
}
