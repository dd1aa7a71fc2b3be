using System;
using System.Collections.Generic;
using EltaTix.ResourcesCenterData.DataModel;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    // The sub-tag menu of a resource tag: one entry a sub-tag (a copy of the TagItem template), the
    // current one in bold; clicking an entry hands its tag to onTagSelected.
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/threedtags.ab")]
    public class ThreeDTags : DlgBase
    {
        public Action<ResourceTag> onTagSelected;

        private readonly List<GameObject> _items = new List<GameObject>();

        public void SetData(List<ResourceTag> tags, ResourceTag currentTag)
        {
            Transform template = transform.Find("TagList/TagItem");
            foreach (var item in _items)
            {
                Destroy(item);
            }
            _items.Clear();
            if (template == null || tags == null)
            {
                return;
            }
            template.gameObject.SetActive(false);
            foreach (var tag in tags)
            {
                GameObject item = Instantiate(template.gameObject, template.parent, false);
                item.SetActive(true);
                Text title = item.GetComponentInChildren<Text>(true);
                if (title != null)
                {
                    title.text = tag.Title;
                    title.fontStyle = tag == currentTag ? FontStyle.Bold : FontStyle.Normal;
                }
                ResourceTag selected = tag;
                item.GetComponent<Button>().onClick.AddListener(() => onTagSelected?.Invoke(selected));
                _items.Add(item);
            }
        }
    }
}
