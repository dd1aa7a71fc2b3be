/*
 * Save menu with two buttons acting on the current file. Save closes the menu first, then
 * schedules DoSave, which writes the file only when it has unsaved changes or has no path yet.
 * Save As passes the file to SaveFile.SaveAs, and the menu closes only when that call runs its
 * callback. Each button also logs its own statistic event.
 */
using System.Collections;
using ND3DPPTCommon;
using GalroRo;
using Autofac;
using Autofac.Core;
using Newtonsoft.Json.Linq;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using PriviZo.Statistic;


namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgsavemenu.ab")]
    class DlgSaveMenu : DlgModelBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;

            var btnSave = transform.Find("BtnSave").GetComponent<UnityEngine.UI.Button>();
            btnSave.onClick.AddListener(OnBtnSaveClick);

            var btnSaveAs = transform.Find("BtnSaveAs").GetComponent<UnityEngine.UI.Button>();
            btnSaveAs.onClick.AddListener(OnBtnSaveAsClick);
        }

        protected override void OnExit()
        {
            base.OnExit();
        }

        private void OnBtnSaveClick()
        {
            UIManager.Instance.Close(this);
            // DoSave is an IEnumerator routine handed to Task.CreateTask rather than run inline.
            Task.CreateTask(DoSave(),true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_SaveMore_Save]);
        }

        private IEnumerator DoSave()
        {
            // Yields once before checking, so the save work does not run inside the click handler.
            yield return null;

            if (FileManager.Instance.CurrentFile != null)
            {
                // A file with no path is saved even when clean, e.g. a new untouched document, so
                // Save can still write it.
                if (FileManager.Instance.GetFileIsDirty(FileManager.Instance.CurrentFile) ||
                    string.IsNullOrEmpty(FileManager.Instance.CurrentFile.FilePath))
                {
                    SaveFile.Save(FileManager.Instance.CurrentFile, null, null);
                }
            }
        }

        private void OnBtnSaveAsClick()
        {
            SaveFile.SaveAs(FileManager.Instance.CurrentFile,()=>
            {
                UIManager.Instance.Close(this);
            });
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_SaveMore_SaveAs]);
        }

    }
}
