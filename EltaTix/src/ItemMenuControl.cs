using System.Collections.Generic;
using Autofac;
using PriviZo.DataProvider.BaseData;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// In play mode, shows the item menu button beside the selected items and closes it when
    /// nothing is selected.
    /// </summary>
    [Register(Singleton = true)]
    public class ItemMenuControl
    {
        public void Register()
        {
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChanged;
        }

        public void Release()
        {
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged -= OnSelectedItemsChanged;
            if (UIManager.Instance.GetExistDlg<DlgPlayItemMenu>() != null)
            {
                UIManager.Instance.Close<DlgPlayItemMenu>();
            }
        }

        private void OnSelectedItemsChanged(List<BaseInstance> items)
        {
            if (items == null || items.Count == 0)
            {
                if (UIManager.Instance.GetExistDlg<DlgPlayItemMenu>() != null)
                {
                    UIManager.Instance.Close<DlgPlayItemMenu>();
                }
                return;
            }
            DlgPlayItemMenu dlg = UIManager.Instance.GetExistDlg<DlgPlayItemMenu>() ?? UIManager.Instance.Open<DlgPlayItemMenu>();
            if (dlg != null)
            {
                dlg.SetItems(items, false);
            }
        }
    }
}
