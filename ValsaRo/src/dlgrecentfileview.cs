/*
 * Builds the recent-file screen by attaching the date list to the scroll view and filling it with
 * groups. The fixed files come first, then the normal ones, and each list is split by the day its
 * files were last used.
 */
using SylaTec;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgrecentfileview.ab")]
    internal class DlgRecentFileView : DlgBase
    {
        private RecentFileDateListView _dateScroll;
        protected override void OnEnter()
        {
            base.OnEnter();
            Transform scroll = transform.Find("Down/Scroll View");
            _dateScroll = scroll.gameObject.AddComponent<RecentFileDateListView>();
            _dateScroll.AddData(GetTtlList());
        }

        private List<RecentFileRecord> GetTtlList()
        {
            List<RecentFileRecord> totalList = new List<RecentFileRecord>();
            RecentFileRecord fixedFileList = RecentFileManager.Instance.GetFixedFile();
            GetRecordByDay(totalList, fixedFileList);
            RecentFileRecord normalFileList = RecentFileManager.Instance.GetNormalFileList();
            GetRecordByDay(totalList, normalFileList);
            return totalList;
        }

        private void GetRecordByDay(List<RecentFileRecord> totalList, RecentFileRecord record)
        {
            if (record.isValid())
            {
                // day starts at -1, so a file from today or earlier always opens the first group.
                int day = -1;
                RecentFileRecord newRecord = null;
                for (int i = 0; i < record.itemList.Count; i++)
                {
                    int itemDay = (DateTime.Now.Date - new DateTime(record.itemList[i].lastTime).Date).Days;
                    // A new group starts whenever the day age changes from the previous file, so
                    // only neighbouring files share a group; for example, ages 0, 0, 2, 0 give
                    // three groups.
                    if (day != itemDay)
                    {
                        day = itemDay;
                        if (newRecord!=null)
                        {
                            totalList.Add(newRecord);
                        }
                        newRecord = new RecentFileRecord();
                        // Each group keeps the source's fixed flag, so the fixed list can also
                        // yield several groups.
                        newRecord.isFixed = record.isFixed;
                    }
                    newRecord.itemList.Add(record.itemList[i]);
                }
                // Adds the last open group, which the loop never closes.
                if (newRecord!=null)
                {
                    totalList.Add(newRecord);
                }
            }
        }
    }
}
