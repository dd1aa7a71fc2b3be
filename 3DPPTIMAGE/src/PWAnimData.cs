namespace _3DPPT_IMAGE
{
    // One photo wall style of the style dialog: its group, its thumbnail and moving preview (paths under
    // StreamingAssets) and the index of its description in PWAnimStyleData.PWanimExplainls.
    public class PWAnimData
    {
        public PhotoItemParentType photoItemParentType;
        public string tumbpath;
        public string gifpath;
        public int PWanimExplainIndex;
    }
}
