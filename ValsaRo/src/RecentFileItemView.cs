/*
 * Drives one recent-file row: a tap opens the file, and the more button builds an operation menu.
 * The menu's choices depend on whether the row is fixed, whether the file is already on the desk
 * and whether it is already fixed. Removing a row raises the instance event to its owning group
 * and then destroys the row. Deleting a file goes through the manager, and on success a static
 * event reaches every live row. Each row showing that file path then removes itself, whether it
 * sits in the fixed group or a normal one.
 */
using SylaTec;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace ValsaRo
{
    class RecentFileItemView : MonoBehaviour
    {
        public event Action<RecentFileItemData> OnRemoveFile;
        public static event Action<RecentFileItemData> OnFixedToList;
        /// <summary>
        /// Shared by all rows; each row subscribes in Awake and unsubscribes in OnDestroy.
        /// </summary>
        private static event Action<string> OnDeleteFile;
        Text _name;
        Text _time;
        Button _moreBtn;
        RecentFileItemData _data;
        bool _isFixed;
        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClickItem);
            _name = transform.Find("Name").GetComponent<Text>();
            _time = transform.Find("Time").GetComponent<Text>();
            _moreBtn = transform.Find("MoreBtn").GetComponent<Button>();
            _moreBtn.onClick.AddListener(MoreBtnOnCLick);
            OnDeleteFile += RemoveFile;
        }
        private void OnDestroy()
        {
            OnDeleteFile -= RemoveFile;
        }

        public void SetData(bool isFixed, RecentFileItemData data)
        {
            _isFixed = isFixed;
            _data = data;
            _name.text = Path.GetFileNameWithoutExtension(data.filePath);
            // The second label shows the folder part of the path, not a time. For example,
            // C:\Docs\a.pptx gives the name a and the folder C:\Docs.
            _time.text = Path.GetDirectoryName(data.filePath);
        }

        void OnClickItem()
        {
            FileUtility.OpenPPTFile(_data.filePath);
        }

        void MoreBtnOnCLick()
        {
            List<FileItemOperateData> list = new List<FileItemOperateData>();
            // The desk entry is offered only when the file's id, which is its path, is not on the
            // desk yet.
            if (!RecentFileManager.Instance.ExistOnDesk(_data.GetFileId()))
            {
                list.Add(new FileItemOperateData() { btnText = "添加到主屏幕", clickAction = AddToDesk });
            }
            if (_isFixed)
            {
                list.Add(new FileItemOperateData() { btnText = "取消固定", clickAction = RemoveFromFixed });
            }
            else
            {
                // A normal row whose file is already fixed still lists this option, but it is
                // greyed out.
                list.Add(new FileItemOperateData() { btnText = "固定至列表", clickAction = AddToFixed, interactable = !RecentFileManager.Instance.ExistFixedFile(_data.GetFileId()) });
                list.Add(new FileItemOperateData() { btnText = "从列表中删除", clickAction = RemoveFile });
            }
            list.Add(new FileItemOperateData() { btnText = "删除", clickAction = DeleteFile });

            // Open may return null, in which case no menu is positioned; otherwise the menu is
            // placed beside the more button.
            RecentFileItemOperateMgr.Instance.Open(list)?.SetPosition(_moreBtn.transform as RectTransform);
        }

        void AddToDesk()
        {
            RecentFileManager.Instance.AddFileToDesk(this._data);
        }
        void AddToFixed()
        {
            if (OnFixedToList != null)
            {
                // RecentFileDateListView handles this by storing the file as fixed and showing it
                // in the fixed group, while this row stays where it is.
                OnFixedToList(_data);
            }
        }

        void RemoveFromFixed()
        {
            // Unfixing is the same removal, and because the owning group is fixed, it calls
            // RemoveFixedFile.
            RemoveFile();
        }

        void RemoveFile()
        {
            if (OnRemoveFile != null)
            {
                OnRemoveFile(_data);
            }
            Destroy(this.gameObject);
        }

        void DeleteFile()
        {
            RecentFileManager.Instance.DeleteFile(_data, (success) =>
            {
                if (success)
                {
                    if (OnDeleteFile != null)
                    {
                        // Broadcast by path so copies of the file in other groups also disappear.
                        OnDeleteFile(_data.GetFileId());
                    }
                }
            });
        }

        void RemoveFile(string fileId)
        {
            if (this._data.GetFileId() == fileId)
            {
                RemoveFile();
            }
        }
    }
}
