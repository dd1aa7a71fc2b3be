using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    // One parsed slide: the page, its elements in drawing order and its animations.
    public class LOSlideData
    {
        public LOSlidePageData PageData = new LOSlidePageData();
        public List<LOSlideItemData> ItemList = new List<LOSlideItemData>();
        public List<AnimData> AnimList = new List<AnimData>();
    }
}
