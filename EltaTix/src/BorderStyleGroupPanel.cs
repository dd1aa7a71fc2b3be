using System.Collections.Generic;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The frame styles of the image bar: one item a frame of the bar's config (borderDatas).
    /// Hover previews the frame on the selected images, leaving restores it, a click keeps it.
    /// </summary>
    internal class BorderStyleGroupPanel
    {
        private readonly List<ButtonAdvanced> _items = new List<ButtonAdvanced>();
        private readonly List<GameObject> _lights = new List<GameObject>();

        public BorderStyleGroupPanel(Transform panel, ImageMenuBar menuBar)
        {
            if (panel == null)
            {
                return;
            }
            Transform prefab = panel.Find("Item");
            prefab.gameObject.SetActive(false);
            int count = menuBar.borderDatas == null ? 0 : menuBar.borderDatas.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject go = Object.Instantiate(prefab.gameObject, panel, false);
                go.SetActive(true);
                go.name = (i + 1).ToString();
                int id = i;
                ButtonAdvanced button = go.AddComponent<ButtonAdvanced>();
                button.onPointerEnter.AddListener(e => { if (button.interactable) menuBar.OnPointerEnterItem(id); });
                button.onPointerExit.AddListener(e => { if (button.interactable) menuBar.OnPointerExitItem(id); });
                button.onClick.AddListener(() => menuBar.OnPointerClickItem(id));
                _items.Add(button);
                Transform light = go.transform.Find("Highlight");
                _lights.Add(light == null ? null : light.gameObject);
            }
        }

        public void SetLanguage()
        {
        }

        public void OnDisable()
        {
            SetBorderStyleItemLight(-1);
        }

        public void SetAllBorderStyleItemsIsAble(bool isAble)
        {
            foreach (ButtonAdvanced item in _items)
            {
                item.interactable = isAble;
            }
        }

        /// <summary>
        /// Lights the item at index; -1 lights none.
        /// </summary>
        public void SetBorderStyleItemLight(int index)
        {
            for (int i = 0; i < _lights.Count; i++)
            {
                if (_lights[i] != null)
                {
                    _lights[i].SetActive(i == index);
                }
            }
        }
    }
}
