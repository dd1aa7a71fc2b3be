/*
 * Turns model-import events into progress-dialog updates. On failure it shows an alert and removes
 * the failed item from its page. Instance_OnModelImport takes a sender and ModelEventArgs. It
 * opens the dialog on AdjustValueMDA and updates progress on Progress. On Finish it fills the bar,
 * then half a second later clears the dialog and snapshots the current page. On PlayError or
 * ExecError it clears the dialog and calls LoadModelError, which shows the alert and starts the
 * RemoveErrorItem coroutine. SetModelVisable sets a flag that, when false, makes the handler
 * ignore every event type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autofac;
using DG.Tweening;
using GalroRo;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using PriviZo;
using UnityEngine.UI;
using PriviZo.PPTPage;
using SylaTec;
using PriviZo.Model;
using PriviZo.DataProvider.BaseData;
using System.Threading.Tasks;
using PriviZo.PPTFile;
using Flurl;
using EltaTix;
namespace EltaTix.ImportItem
{
    /// <summary>
    /// Registered with Singleton = true, so the flag set by SetModelVisable is one value shared by
    /// everything that resolves this class.
    /// </summary>
    [Autofac.Register(Singleton = true)]
    public class ImportItemModel
    {
        /// <summary>
        /// 3D模型插入回调
        /// </summary>
        public event UnityAction<string> OnModelSureEvent;

        /// <summary>
        /// 3D模型弹窗是否显示
        /// </summary>
        private bool _VisableSure = true;

        //import the callback
        public void Instance_OnModelImport(object sender, ModelEventArgs e)
        {
            // When the flag is false the handler returns before any branch, so no dialog opens and
            // a failed item is not removed either.
            if (!_VisableSure)
                return;
            if (e.ImportType == ImportTypeEnum.AdjustValueMDA)
            {
                var msg = string.Format("正在插入{0}种3D模型，共{0}种...", e.nTotalNum);
                DlgImportModel.OpenModel(msg, On3DImportModelCancle);
            }
            if (e.ImportType == ImportTypeEnum.Progress)
            {
                DlgImportModel.UpdateProgress(e.Progress);
            }
            if (e.ImportType == ImportTypeEnum.Finish)
            {
                DlgImportModel.UpdateProgress(1);
                // The 0.5 second UniRx timer keeps the full bar visible before the dialog clears;
                // the page snapshot is skipped when no file is open.
                Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
                {
                    DlgImportModel.ClearModel();
                    if (FileManager.Instance.CurrentFile != null)
                    {
					    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                    }

                    Debug.Log(string.Format(" File Module init path {0} ",e.FilePath));
                });
            }
            if (e.ImportType == ImportTypeEnum.PlayError)
            {
                DlgImportModel.ClearModel();
                LoadModelError(sender); 
            }
            if(e.ImportType == ImportTypeEnum.ExecError)
            {
                DlgImportModel.ClearModel();
                LoadModelError(sender);
            }
        }

        private void LoadModelError(object obj)
		{
            DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.Load_Res_Error
						   , null, null);
            PRIRAVEXCommon.Task.CreateTask(RemoveErrorItem(obj), true);
        }

        private IEnumerator RemoveErrorItem(object obj)
		{
            //创建Item失败，可能alert box会直接阻塞协程，所以这里先判断资源加载失败再弹窗
            yield return null;
            // Only an ItemModel sender is removed; any other sender, or an item whose file or page
            // cannot be found, ends the coroutine with nothing done.
            if (obj is ItemModel item)
            {
                PriviZo.PPTFile.FileInstance file = FileManager.Instance.GetFileByItem(item);
                if (file != null)
                {
                    PageInstance page = file.GetPageByItem(item);
                    if (page != null)
                    {
                        // The deletion is passed to the resolved ArtificialOperationItem before
                        // FileManager removes the item from the page.
                        ArtificialOperationItem artificialOperation = Autofac.DependencyInjection.Container.Resolve<ArtificialOperationItem>();
                        artificialOperation.OnDeleteItem(file, page, item);
                        FileManager.Instance.RemoveItem(file, page, item);
                    }
                }
            }
        }

        private void On3DImportModelCancle()
        {
            Debug.Log("On3DImportModelCancle");
        }

        public void SetModelVisable(bool sure)
        {
            this._VisableSure = sure;
        }
    }
}
