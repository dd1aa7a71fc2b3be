using System.Collections.Generic;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;

namespace PriviZo.PPTPage
{
    /// <summary>
    /// Stored state of one page: its panorama and background image resources and its actions, on
    /// top of the common BaseData fields. The page's items are stored as their own scene nodes.
    /// </summary>
    public class PageData : BaseData
    {
        public string panoramaKey = string.Empty;
        public string imageScenePath = string.Empty;
        public List<ActionData> ActionDatas = new List<ActionData>();
        public List<BaseData> ItemDatas = new List<BaseData>();
    }
}
