using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// A group of elements.
    /// </summary>
    public class LOSlideComboData : LOSlideItemData
    {
        public List<LOSlideItemData> slideItemList = new List<LOSlideItemData>();
    }
}
