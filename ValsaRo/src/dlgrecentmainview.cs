/*
 * Opens the top menu bar and the recent-file list as separate dialogs, menu bar first, and moves
 * both under this dialog so they sit within its hierarchy.
 */
using SylaTec;
using UnityEngine;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgrecentmainview.ab")]
    class DlgRecentMainView : DlgBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            ShowView();
        }

        private void ShowView()
        {
            DlgRecentTopMenubar topMenubar = UIManager.Instance.Open<DlgRecentTopMenubar>();
            topMenubar.transform.SetParent(transform);
            DlgRecentFileView fileView = UIManager.Instance.Open<DlgRecentFileView>();
            fileView.transform.SetParent(transform);
        }
    }
}
