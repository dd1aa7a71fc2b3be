using System.Collections.Generic;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// The text background panel: one button a background (named after EffectBackTypeEnum under
    /// Container/Items) sets it on the selected texts.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgtextbackground.ab")]
    public class DlgTextBackground : DlgModelBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            foreach (EffectBackTypeEnum type in System.Enum.GetValues(typeof(EffectBackTypeEnum)))
            {
                Button button = transform.FindDeepChildComponent<Button>("Container/Items/" + type, true);
                if (button != null)
                {
                    EffectBackTypeEnum chosen = type;
                    button.onClick.AddListener(() => OnChoose(chosen));
                }
            }
        }

        private void OnChoose(EffectBackTypeEnum type)
        {
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = Container.Resolve<TextSelection>().CollectEditItemText();
            foreach (var kv in editItemTexts)
            {
                foreach (var itemText in kv.Value)
                {
                    if (itemText != null)
                    {
                        itemText.itemDataText.effectBackTypeEnum = type;
                    }
                }
            }
            Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            CloseSelf();
        }
    }
}
