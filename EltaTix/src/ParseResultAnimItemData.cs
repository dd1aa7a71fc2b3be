/*
 * Holds one list row's data: the original animation name, the actions collected through
 * AddActionInfo, which creates the list on first use, and the replacement action ID.
 */
using EltaTix.UI;
using PriviZo.ActionComponent;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 列表的数据提供者
    /// </summary>
    internal class ParseResultAnimItemData : IScrollItemData
    {
        public string oldAnimName;
        public List<ActionData> animList;
        public ActionTypeID newActionID;

        public void AddActionInfo(ActionData data)
        {
            if (animList == null)
                animList = new List<ActionData>();
            animList.Add(data);
        }
    }
}
