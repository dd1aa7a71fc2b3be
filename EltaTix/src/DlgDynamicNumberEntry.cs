using System;
using PriviZo.DynamicNumber;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Picker of the dynamic numbers of the config: one button an entry; a click hands the entry
    /// to the caller and closes the picker.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgdynamicnumberentry.ab")]
    public class DlgDynamicNumberEntry : DlgBase
    {
        private Action<DynamicNumberItemBaseJson> _onSelect;

        /// <summary>
        /// position is the screen point of the panel's top left corner; the entries of type are listed first.
        /// </summary>
        public void SetData(Vector2 position, DynamicNumberType type, Action<DynamicNumberItemBaseJson> onSelect)
        {
            IsAutoClose = true;
            _onSelect = onSelect;
            ((RectTransform)transform).anchoredPosition = position;
            Transform group = transform.FindDeepChild("ItemGroup", true);
            Transform prefab = group.Find("Item");
            prefab.gameObject.SetActive(false);
            DynamicNumberJson json = DynamicNumberUtility.GetJson();
            if (json == null || json.datas == null)
            {
                return;
            }
            foreach (DynamicNumberItemJson entry in json.datas)
            {
                GameObject go = Instantiate(prefab.gameObject, group, false);
                go.SetActive(true);
                go.name = entry.numberType.ToString();
                if (entry.numberType == type)
                {
                    go.transform.SetSiblingIndex(1);
                }
                DynamicNumberItemJson selected = entry;
                go.GetComponent<Button>().onClick.AddListener(() => OnSelect(selected));
            }
        }

        private void OnSelect(DynamicNumberItemBaseJson entry)
        {
            Action<DynamicNumberItemBaseJson> onSelect = _onSelect;
            CloseSelf();
            onSelect?.Invoke(entry);
        }
    }
}
