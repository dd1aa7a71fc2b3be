/*
 * Shows one group of recent files under a heading and creates one row per file by cloning a hidden
 * template. The heading is either the fixed label or the age of the group's first file. Rows
 * report removals back through their instance event, so the group drops the file from both the
 * manager and its own record, and it destroys itself once the record is empty. The static
 * FixedInstance lets the list view find the fixed group on screen and add newly fixed files to it.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace ValsaRo
{
    class RecentFileDateItemView : MonoBehaviour
    {
        /// <summary>
        /// Points at the group that shows fixed files, so new fixed files can be added to it.
        /// RecentFileDateListView sets it, and OnDestroy clears it when that group goes away.
        /// </summary>
        public static RecentFileDateItemView FixedInstance;
        RectTransform _itemPrefab;
        Text _time;
        RecentFileRecord _itemData;
        void Awake()
        {
            _itemPrefab = transform.Find("ScrollPanel/ItemPrefab") as RectTransform;
            // The template stays hidden; only its clones show file rows.
            _itemPrefab.gameObject.SetActive(false);

            _time = transform.Find("DatePanel/Text").GetComponent<Text>();
        }
        private void OnDestroy()
        {
            if (_itemData.isFixed)
                FixedInstance = null;
        }

        public void SetData(RecentFileRecord data)
        {
            _itemData = data;
            // An empty or missing list removes the whole group, and the return skips filling rows
            // for a group that is about to go away.
            if (!_itemData.isValid())
            {
                Destroy(this.gameObject);
                return;
            }

            if (_itemData.isFixed)
            {          
                _time.text = "已固定";
            }
            else
            {
                string strTime;
                // Age is counted in whole calendar days from the first file, taken as the newest,
                // to today, using 365-day years and 31-day months. For example, 400 days gives 1
                // year, 45 days gives 1 month, 3 days gives 3 days and 0 gives today.
                int day = (DateTime.Now.Date - _itemData.GetNewestTime().Date).Days;
                if (day >= 365)
                {
                    strTime = (day / 365) + "年前";
                }
                //月
                else if (day >= 31)
                {
                    strTime = (day / 31) + "月前";
                }
                //日
                else if (day >= 1)
                {
                    strTime = day + "天前";
                }
                //今天
                else
                {
                    strTime = "今天";
                }
                _time.text = strTime;
            }
            this._itemData.ForeachFile(x =>
            {
                AddChild(x);
            });
        }

        public void AddFile(RecentFileItemData itemData)
        {
            RecentFileItemView file = AddChild(itemData);
            // Moves the new row to the top so the most recently added file is listed first.
            file.transform.SetAsFirstSibling();
        }

        void RemoveFile(RecentFileItemData file)
        {
            // Removed only from the stored list this group shows.
            if (_itemData.isFixed)
                RecentFileManager.Instance.RemoveFixedFile(file);
            else
                RecentFileManager.Instance.RemoveNormalFile(file);
            // Once the record holds no files the group itself is destroyed, which also clears
            // FixedInstance if it was the fixed group.
            if (_itemData.RemoveFile(file))
            {
                if (!_itemData.isValid())
                {
                    Destroy(this.gameObject);
                }
            }
        }

        RecentFileItemView AddChild(RecentFileItemData itemData)
        {
            // The row component is added to the clone at runtime, and its removal event is routed
            // back here so both the manager and this group's record drop the file.
            RecentFileItemView view = _itemPrefab.InstantiateSelf().gameObject.AddComponent<RecentFileItemView>();
            view.OnRemoveFile += RemoveFile;
            view.SetData(_itemData.isFixed, itemData);
            return view;
        }
    }
}
