using System.Collections.Generic;
using PriviZo.Network.ContentManager;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 下载管理器：两页，下载中的与已下载的资源
    /// The page of the toggle on ("Tabs/Downloading" or "Tabs/Downloaded") lists the download
    /// manager's items, one row each, cloned from the hidden "List/Item" with its "Name" text; it
    /// is listed again whenever the manager tells of a new item, a changed status or a finished
    /// download.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "DownloadListView.prefab")]
    public class DownloadListView : DlgBase
    {
        /// <summary>
        /// 主界面的下载按钮
        /// </summary>
        public GameObject BtnDownLoadObj;

        public bool IsDownloadingTab { get; private set; }

        private Toggle _downloadingToggle = null;
        private Toggle _downloadedToggle = null;
        private GameObject _itemTemplate = null;
        private List<GameObject> _items = new List<GameObject>();

        protected override void OnEnter()
        {
            base.OnEnter();
            _downloadingToggle = transform.Find("Tabs/Downloading").GetComponent<Toggle>();
            _downloadedToggle = transform.Find("Tabs/Downloaded").GetComponent<Toggle>();
            _downloadingToggle.onValueChanged.AddListener(isOn => { if (isOn) SwithTab(true); });
            _downloadedToggle.onValueChanged.AddListener(isOn => { if (isOn) SwithTab(false); });
            _itemTemplate = transform.Find("List/Item").gameObject;
            _itemTemplate.SetActive(false);
            HttpDownloadBigFileManager.Instance.OnNewDownloadObjectEvent.AddListener(OnDownloadObjectChanged);
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.AddListener(OnDownloadObjectChanged);
            HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.AddListener(OnDownloadComplete);
            Refresh();
        }

        protected override void OnExit()
        {
            HttpDownloadBigFileManager.Instance.OnNewDownloadObjectEvent.RemoveListener(OnDownloadObjectChanged);
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.RemoveListener(OnDownloadObjectChanged);
            HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.RemoveListener(OnDownloadComplete);
            base.OnExit();
        }

        /// <summary>
        /// true: 下载中；false: 已下载
        /// </summary>
        public void SwithTab(bool isDownloadingTab)
        {
            IsDownloadingTab = isDownloadingTab;
            _downloadingToggle.isOn = isDownloadingTab;
            _downloadedToggle.isOn = !isDownloadingTab;
            Refresh();
        }

        private void OnDownloadObjectChanged(DownloadObjectItem item)
        {
            Refresh();
        }

        private void OnDownloadComplete(string identifier, List<string> paths)
        {
            Refresh();
        }

        private void Refresh()
        {
            List<DownloadObjectItem> list = IsDownloadingTab ? HttpDownloadBigFileManager.Instance.DownloadingList : HttpDownloadBigFileManager.Instance.DownloadedList;
            while (_items.Count < list.Count)
            {
                GameObject row = Instantiate(_itemTemplate, _itemTemplate.transform.parent, false);
                _items.Add(row);
            }
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].SetActive(i < list.Count);
                if (i < list.Count)
                {
                    _items[i].name = list[i].identifier;
                    _items[i].transform.Find("Name").GetComponent<Text>().text = list[i].TitleName;
                }
            }
        }
    }
}
