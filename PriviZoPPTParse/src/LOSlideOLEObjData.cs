namespace PriviZo.PPTParse
{
    /// <summary>
    /// An embedded object: its file, whether it shows as an icon, and its preview picture.
    /// </summary>
    public class LOSlideOLEObjData : LOSlideItemData, IBinaryInfo
    {
        public string ResPath;
        public bool ShowIcon;
        public string ThumbImagePath;
        public string BinaryData { get; set; }
    }
}
