using System.Collections.Generic;
using Autofac;
using EltaTix.UndoRedoOperations;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.UndoRedo;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// Undo records of the table's text edits.
    /// </summary>
    partial class FocusItemForm
    {
        private UndoRedoItemTextModify OnStartRecord(Dictionary<BaseInstance, List<ItemText>> editItemTexts)
        {
            UndoRedoItemTextModify record = new UndoRedoItemTextModify();
            record.StartRecord(editItemTexts);
            return record;
        }

        /// <summary>
        /// The record reaches undo only when something changed; the page snapshot follows.
        /// </summary>
        private void OnEndRecord(UndoRedoItemTextModify record)
        {
            if (record != null)
            {
                record.EndRecord();
                if (record.IsVaild())
                {
                    UndoRedoManager.Instance.AddOperation(record);
                    if (FileManager.Instance.CurrentFile != null)
                    {
                        SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
                    }
                }
            }
        }

        private void OnEndRecord(RichTextTagType tagType, Dictionary<BaseInstance, List<ItemText>> editItemTexts, UndoRedoItemTextModify record)
        {
            Text3DUtility.SetFormTagChange(tagType, editItemTexts);
            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainterAndAutoAdjustBorder(editItemTexts);
            OnEndRecord(record);
        }
    }
}
