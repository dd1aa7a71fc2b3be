using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace EltaTix
{
    /// <summary>
    /// A format bar of the selected items: shown, or on another selection, it shows them
    /// (RefreshPanel).
    /// </summary>
    internal abstract class ItemFormatMenuBar : MenuBarBase
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshPanel();
        }

        protected override void OnSelectedItemsChange(List<BaseInstance> items)
        {
            RefreshPanel();
        }
    }
}
