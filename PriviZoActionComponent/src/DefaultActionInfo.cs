namespace PriviZo.ActionComponent
{
    /// <summary>
    /// One template of the action table.
    /// </summary>
    public class DefaultActionInfo
    {
        public int actionNumId;
        public string actionTemplateId = string.Empty;
        public int groupId;
        public string describe = string.Empty;
        public string imagePath = string.Empty;
        public int itemType;
        public int effectType;
    }
}
