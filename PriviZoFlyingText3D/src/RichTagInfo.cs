namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 一个富文本标签及其值（颜色为 #RRGGBB，开关为 True）
    /// </summary>
    public class RichTagInfo
    {
        public RichTextTagType tagType;
        public string tagValue;

        public RichTagInfo(RichTextTagType tagType, string tagValue)
        {
            this.tagType = tagType;
            this.tagValue = tagValue;
        }
    }
}
