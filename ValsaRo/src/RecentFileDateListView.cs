/*
 * Fills the scroll list with one date group per record and keeps the fixed group in step when a
 * row asks to be fixed. While it exists it listens to the static fix request raised by any
 * RecentFileItemView. On a request it stores the file with the manager, then either creates the
 * fixed group at the top or adds the row to the fixed group already shown.
 */
using SylaTec;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValsaRo
{
    class RecentFileDateListView : MonoBehaviour
    {
        RectTransform _itemPrefab;
        void Awake()
        {
            _itemPrefab = transform.Find("Viewport/Content/ItemPrefab") as RectTransform;
            _itemPrefab.gameObject.SetActive(false);
            // The subscription lasts for this view's lifetime; OnDestroy removes it so a destroyed
            // list gets no fix requests.
            RecentFileItemView.OnFixedToList += AddFixedItem;
        }
        private void OnDestroy()
        {
            RecentFileItemView.OnFixedToList -= AddFixedItem;
        }

        public void AddData(List<RecentFileRecord> datas)
        {
            if (datas == null)
                return;
            for (int i = 0; i < datas.Count; i++)
            {
                var v = AddChild(datas[i]);
                if (datas[i].isFixed)
                {
                    // If several records are fixed, the last one processed stays as FixedInstance.
                    RecentFileDateItemView.FixedInstance = v;
                }
            }
        }

        void AddFixedItem(RecentFileItemData itemData)
        {
            RecentFileManager.Instance.AddFixedFile(itemData);
            // With no fixed group on screen, one is built from the manager's whole fixed record,
            // which already holds the file just added, and it is placed first.
            if (RecentFileDateItemView.FixedInstance == null)
            {
                RecentFileDateItemView.FixedInstance = AddChild(RecentFileManager.Instance.GetFixedFile());
                RecentFileDateItemView.FixedInstance.transform.SetAsFirstSibling();
            }
            else
            {
                RecentFileDateItemView.FixedInstance.AddFile(itemData);
            }
        }

        RecentFileDateItemView AddChild(RecentFileRecord data)
        {
            RecentFileDateItemView view = _itemPrefab.InstantiateSelf().gameObject.AddComponent<RecentFileDateItemView>();
            view.SetData(data);
            return view;
        }
    }
}
