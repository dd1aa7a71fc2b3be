namespace PriviZo.MobileControl
{
    /// <summary>
    /// One string per cursor shape; each property name becomes its JSON key when serialized.
    /// </summary>
    public class MouseCursorObject : BaseParamObject
    {
        public string normal { get; set; }
        public string hand { get; set; }
        public string ibeam { get; set; }
        public string no { get; set; }
        public string sizeall { get; set; }
        public string sizenesw { get; set; }
        public string sizenwse { get; set; }
        public string sizens { get; set; }
        public string sizewe { get; set; }
        public string wait { get; set; }
    }
}
