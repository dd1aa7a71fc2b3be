using System.Collections.Generic;
using System.IO;
using Autofac;
using EltaTix.UndoRedoOperations;
using Newtonsoft.Json.Linq;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.UndoRedo;
using UnityEngine;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// The text background panel: one button a background kind (named after ItemTextBackImageType
    /// under Container/Items) sets it on the selected texts as one undo step, with the kind's style
    /// from ThirdPlugins/TextBackground/TextBackgroundData.json; TextBackground (PriviZoTextBackground/) builds it.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgtextbackground.ab")]
    public class DlgTextBackground : DlgModelBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            foreach (ItemTextBackImageType type in System.Enum.GetValues(typeof(ItemTextBackImageType)))
            {
                Button button = transform.FindDeepChildComponent<Button>("Container/Items/" + type, true);
                if (button != null)
                {
                    ItemTextBackImageType chosen = type;
                    button.onClick.AddListener(() => OnChoose(chosen));
                }
            }
        }

        private void OnChoose(ItemTextBackImageType type)
        {
            JObject styles = JObject.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/TextBackground/TextBackgroundData.json")));
            Dictionary<BaseInstance, List<ItemText>> editItemTexts = Container.Resolve<TextSelection>().CollectEditItemText();
            UndoRedoItemTextModify undoRedo = new UndoRedoItemTextModify();
            undoRedo.StartRecord(editItemTexts);
            foreach (var kv in editItemTexts)
            {
                foreach (var itemText in kv.Value)
                {
                    if (itemText != null)
                    {
                        itemText.itemDataText.BackgroundImageType = type;
                        if (styles[type.ToString()] != null)
                        {
                            itemText.itemDataText.BackImageData = styles[type.ToString()].ToObject<TextBackImageData>();
                        }
                        PriviZo.TextBackground.TextBackground.ItemTextFitTextBackground(itemText);
                    }
                }
            }
            Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            undoRedo.EndRecord();
            if (undoRedo.IsVaild())
            {
                UndoRedoManager.Instance.AddOperation(undoRedo);
            }
            CloseSelf();
        }
    }
}
