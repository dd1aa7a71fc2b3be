using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 下载管理器：两页，下载中的与已下载的资源
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "DownloadListView.prefab")]
    public class DownloadListView : DlgBase
    {
        /// <summary>
        /// 主界面的下载按钮
        /// </summary>
        public GameObject BtnDownLoadObj;

        public bool IsDownloadingTab { get; private set; }

        /// <summary>
        /// true: 下载中；false: 已下载
        /// </summary>
        public void SwithTab(bool isDownloadingTab)
        {
            IsDownloadingTab = isDownloadingTab;
        }
    }
}
