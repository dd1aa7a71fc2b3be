/*
 * Closes one open presentation file or a queue of them, asking the user whether to save any file
 * the file manager reports as dirty. Each close path that reaches the file manager first stops a
 * pending open of that file. When the user chooses to save, the close is handed to a
 * save-completed handler that unsubscribes itself and closes only on success. Batch closing shares
 * one list between a static field and a coroutine that takes files off its front one at a time,
 * moving on only after the current file's dialog is answered; cancelling drops the rest.
 */
using ND3DPPTCommon;
using PriviZo.PPTFile;
using PriviZo.Statistic;
using System.Collections;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 关闭文件流程
    /// </summary>
    class CloseFile
    {
        /// <summary>
        /// Holds the same list object passed to BatchClose, not a copy, so files removed by
        /// DoBatchClose disappear here too; the batch save handler reads it to continue, and null
        /// means no batch is running.
        /// </summary>
        static List<FileInstance> listBatchCloseFiles = null;
        /// <summary>
        /// 单个关闭
        /// </summary>
        /// <param name="filePath"></param>
        public static void Close(string filePath)
        {
            // A null or empty path is ignored.
            if (string.IsNullOrEmpty(filePath))
                return;

            FileInstance file = GalroRo.FileManager.Instance.GetFile(filePath);

            // When no FileInstance is found for the path, the else branch still stops any open in
            // progress and asks the manager to close by path.
            if (null != file)
            {
                Close(file);
            }
            else
            {
                OpenFile.StopOpen(filePath);
                GalroRo.FileManager.Instance.CloseFile(filePath);
            }
        }

        /// <summary>
        /// 单个关闭
        /// </summary>
        /// <param name="file"></param>
        public static void Close(FileInstance file)
        {
            if (null == file)
                return;

            if (GalroRo.FileManager.Instance.GetFileIsDirty(file))//是否需要保存
            {
                // Yes saves and then closes, No closes without saving, and Cancel only records its
                // statistic and leaves the file open; each choice logs its own statistic event.
                DlgAlertBox.Show(DlgAlertBox.AlertType.YesNoCancel,
                    MultiLanguageDef.COMMON_NOTIFY,
                    string.Format(MultiLanguageDef.STR_PPT_NOT_SAVE_TIP, file.FileName),
                    delegate ()
                    {
                        OpenFile.StopOpen(file.FilePath);
                        
                        SaveFile.Save(file, delegate ()
                        {
                            // The handler is attached here instead of closing directly, so the
                            // close waits for the save result reported by the file manager.
                            GalroRo.FileManager.Instance.OnFileSaveCompeleted += Instance_OnFileSaveCompeleted;
                        }, delegate ()
                        {
                            // This callback closes the file at once without waiting for a save
                            // event.
                            GalroRo.FileManager.Instance.CloseFile(file);
                           
                        });

                        StatisticManager.Instance.StatisticEvent(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_ConfirmSaveFile]);
                    },
                    delegate()
                    {
                        OpenFile.StopOpen(file.FilePath);

                        GalroRo.FileManager.Instance.CloseFile(file);

                        StatisticManager.Instance.StatisticEvent(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_NoSaveFile]);
                    },
                    delegate()
                    {
                        StatisticManager.Instance.StatisticEvent(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_ConcelOperate]);
                    });
            }
            else
            {
                OpenFile.StopOpen(file.FilePath);

                GalroRo.FileManager.Instance.CloseFile(file);
            }
        }

        static void Instance_OnFileSaveCompeleted(object sender, GalroRo.FileSavedEventArgs e)
        {
            // Unsubscribing first makes the handler act on one save completion only; left
            // attached, a later successful save of any file would close that file.
            GalroRo.FileManager.Instance.OnFileSaveCompeleted -= Instance_OnFileSaveCompeleted;

            if (e.Result)//保存成功才进行下一步的关闭操作
                GalroRo.FileManager.Instance.CloseFile(e.File);
        }

        /// <summary>
        /// 多个关闭
        /// </summary>
        /// <param name="listFiles"></param>
        public static void BatchClose(List<FileInstance> listFiles)
        {
            // A null or empty list clears batch state and starts nothing; DoBatchClose reads index
            // 0 without a check, so this guard is its precondition.
            if (null != listFiles && listFiles.Count > 0)
            {
                listBatchCloseFiles = listFiles;

                // The list itself is handed to the coroutine and mutated in place, so the caller's
                // list empties as files are processed.
                Task.CreateTask(DoBatchClose(listFiles), true);
            }
            else
            {
                listBatchCloseFiles = null;
            }
        }

        static IEnumerator DoBatchClose(List<FileInstance> listFiles)
        {
            // Yields once before reading the list, so the first file is handled on a later step of
            // the coroutine rather than inside the BatchClose call.
            yield return null;

            // The head is taken and removed before any dialog, so whatever the user chooses it is
            // not visited again; for [A, B, C], A is popped and [B, C] remains for the next step.
            FileInstance file = listFiles[0];
            listFiles.RemoveAt(0);

            if (GalroRo.FileManager.Instance.GetFileIsDirty(file))//是否需要保存
            {
                DlgAlertBox.Show(DlgAlertBox.AlertType.YesNoCancel, 
                    MultiLanguageDef.COMMON_NOTIFY,
                    string.Format(MultiLanguageDef.STR_PPT_NOT_SAVE_TIP, file.FileName),
                    delegate ()
                    {
                        OpenFile.StopOpen(file.FilePath);

                        SaveFile.Save(file, delegate ()
                        {
                            // Continuation for this branch happens in
                            // Instance_OnBatchFileSaveCompeleted, which reads listBatchCloseFiles
                            // instead of this captured list; both point to the same object while
                            // the batch runs.
                            GalroRo.FileManager.Instance.OnFileSaveCompeleted += Instance_OnBatchFileSaveCompeleted;
                        }, delegate ()
                        {
                            GalroRo.FileManager.Instance.CloseFile(file);
                           
                            DoBatchCloseNext(listFiles);
                        });

                        StatisticManager.Instance.StatisticEvent(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_ConfirmSaveFile]);
                    }, 
                    delegate()
                    {
                        OpenFile.StopOpen(file.FilePath);

                        GalroRo.FileManager.Instance.CloseFile(file);
                        DoBatchCloseNext(listFiles);

                        StatisticManager.Instance.StatisticEvent(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_NoSaveFile]);
                    }, 
                    delegate()
                    {
                        // Cancel ends the whole batch: no next step is scheduled and files still
                        // in the list stay open.
                        listBatchCloseFiles = null;

                        StatisticManager.Instance.StatisticEvent(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_ConcelOperate]);
                    });
            }
            else
            {
                OpenFile.StopOpen(file.FilePath);
                GalroRo.FileManager.Instance.CloseFile(file);
                DoBatchCloseNext(listFiles);
            }
        }

        static void Instance_OnBatchFileSaveCompeleted(object sender, GalroRo.FileSavedEventArgs e)
        {
            GalroRo.FileManager.Instance.OnFileSaveCompeleted -= Instance_OnBatchFileSaveCompeleted;

            if (e.Result)//保存成功才进行下一步的关闭操作
                GalroRo.FileManager.Instance.CloseFile(e.File);

            // The batch advances even when the save failed, leaving that file open and moving on
            // to the next one.
            DoBatchCloseNext(listBatchCloseFiles);
        }

        static void DoBatchCloseNext(List<FileInstance> listFiles)
        {
            // Each step schedules a new coroutine for the next file; once the list is empty the
            // batch state is cleared.
            if (null != listFiles && listFiles.Count > 0)
            {
                Task.CreateTask(DoBatchClose(listFiles), true);
            }
            else
            {
                listBatchCloseFiles = null;
            }
        }
    }
}
