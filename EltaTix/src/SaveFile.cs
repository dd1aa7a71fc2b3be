using System;
using System.Collections.Generic;
using System.IO;
using GalroRo;
using PriviZo.PPTFile;

namespace EltaTix
{
    // Saving files as .3dpx through FileManager: a file without a .3dpx path asks for one first. Batches save
    // one file after another and report the outcome once.
    public static class SaveFile
    {
        private const string Extension3DPX = ".3dpx";

        public static event EventHandler<BatchSaveFileArgs> BatchSaveCompeleted;

        // The running batch; FileManager's events hold their handlers weakly, so it is kept here.
        private static Batch _batch;

        // onSaving runs when the save starts (before FileManager reports its end), onCancel when no path
        // is picked.
        public static void Save(FileInstance file, Action onSaving = null, Action onCancel = null)
        {
            if (file == null)
            {
                return;
            }
            string path = file.FilePath;
            if (string.IsNullOrEmpty(path) || !Extension3DPX.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase))
            {
                path = PickPath(file);
                if (string.IsNullOrEmpty(path))
                {
                    if (onCancel != null)
                    {
                        onCancel();
                    }
                    return;
                }
            }
            if (onSaving != null)
            {
                onSaving();
            }
            FileManager.Instance.Save(file, path);
        }

        // Asks for a new path and saves there; onSaving runs only when a path was picked.
        public static void SaveAs(FileInstance file, Action onSaving = null)
        {
            if (file == null)
            {
                return;
            }
            string path = PickPath(file);
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            if (onSaving != null)
            {
                onSaving();
            }
            FileManager.Instance.Save(file, path);
        }

        // Asks whether to save the files: yes saves them all, no leaves them unsaved (both complete the
        // batch), cancel cancels it. An empty tip asks with the files' names.
        public static void BatchSave(List<FileInstance> files, string tip)
        {
            if (files == null || files.Count == 0)
            {
                RaiseBatchSaveCompeleted(files, BatchOperationResult.Compeleted);
                return;
            }
            string message = string.IsNullOrEmpty(tip)
                ? string.Format(MultiLanguageDef.STR_PPT_NOT_SAVE_TIP, string.Join(", ", files.ConvertAll(f => f.FileName).ToArray()))
                : tip;
            DlgAlertBox.Show(DlgAlertBox.AlertType.YesNoCancel, MultiLanguageDef.COMMON_NOTIFY, message,
                delegate ()
                {
                    BatchSaveWithoutConfirm(files);
                },
                delegate ()
                {
                    RaiseBatchSaveCompeleted(files, BatchOperationResult.Compeleted);
                },
                delegate ()
                {
                    RaiseBatchSaveCompeleted(files, BatchOperationResult.Canceled);
                });
        }

        public static void BatchSaveWithoutConfirm(List<FileInstance> files)
        {
            _batch = new Batch(files);
            _batch.SaveNext();
        }

        private static string PickPath(FileInstance file)
        {
            string path = FilePickerUtility.SaveFilePicker(MultiLanguageDef.COMMON_3DPPT_FILE_Save_FILTER, file.FileName, "3dpx");
            if (!string.IsNullOrEmpty(path) && !Extension3DPX.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase))
            {
                path += Extension3DPX;
            }
            return path;
        }

        private static void RaiseBatchSaveCompeleted(List<FileInstance> files, BatchOperationResult result)
        {
            _batch = null;
            if (BatchSaveCompeleted != null)
            {
                BatchSaveCompeleted(null, new BatchSaveFileArgs { Result = result, Files = files });
            }
        }

        private class Batch
        {
            private readonly List<FileInstance> _files;
            private readonly Queue<FileInstance> _queue;
            private FileInstance _saving;
            private bool _failed;

            public Batch(List<FileInstance> files)
            {
                _files = files;
                _queue = new Queue<FileInstance>(files);
            }

            public void SaveNext()
            {
                if (_queue.Count == 0)
                {
                    RaiseBatchSaveCompeleted(_files, _failed ? BatchOperationResult.Failed : BatchOperationResult.Compeleted);
                    return;
                }
                _saving = _queue.Dequeue();
                Save(_saving,
                    () => FileManager.Instance.OnFileSaveCompeleted += OnFileSaveCompeleted,
                    () => RaiseBatchSaveCompeleted(_files, BatchOperationResult.Canceled));
            }

            private void OnFileSaveCompeleted(object sender, FileSavedEventArgs e)
            {
                if (e.File != _saving)
                {
                    return;
                }
                FileManager.Instance.OnFileSaveCompeleted -= OnFileSaveCompeleted;
                _failed |= !e.Result;
                SaveNext();
            }
        }
    }
}
