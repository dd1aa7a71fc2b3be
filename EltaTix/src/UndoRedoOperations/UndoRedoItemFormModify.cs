/*
 * Captures a set of form items' data before and after an edit and writes one of those states back
 * on undo or redo. StartRecord syncs each form component, stores a clone of its data and keeps the
 * component list itself. EndRecord clones the same components' data again, so it does nothing
 * unless StartRecord ran with a non-null list. Undo and Redo act only when both snapshots exist.
 * SetUndoRedoData copies the chosen clone into the live form data, refreshes the form's layout and
 * transform, and then snapshots the current page.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using GalroRo;
using SylaTec;
using System.Collections.Generic;
using UnityEngine;
namespace EltaTix.UndoRedoOperations
{
    internal class UndoRedoItemFormModify : UndoRedoOperation, IUndoRedoItemOperation
    {
        /// <summary>
        /// Pairs form components with their data cloned at one moment; index i of formData belongs
        /// to index i of formItem.
        /// </summary>
        public struct RecordInfo
        {
            public List<ItemFormComp> formItem;
            public List<ItemDataForm> formData;
        }
        private RecordInfo _startRecordInfo;
        private RecordInfo _endRecordInfo;

        public RecordInfo StartRecordInfo
        {
            get
            {
                return _startRecordInfo;
            }
        }
        public RecordInfo EndRecordInfo
        {
            get
            {
                return _endRecordInfo;
            }
        }

        /// <summary>
        /// Built from the component list kept at StartRecord, and null when nothing was recorded.
        /// Once EndRecord has run, the undo and redo item lists hold the same components, because
        /// EndRecord reuses the start list.
        /// </summary>
        public List<BaseInstance> RedoEditItems
        {
            get
            {
                if (_startRecordInfo.formItem != null)
                {
                    List<BaseInstance> items = new List<BaseInstance>();
                    for (int i = 0; i < _startRecordInfo.formItem.Count; i++)
                    {
                        items.Add(_startRecordInfo.formItem[i]);
                    }
                    return items;
                }
                else
                    return null;
            }
        }

        public List<BaseInstance> UndoEditItems
        {
            get
            {
                if (_endRecordInfo.formItem != null)
                {
                    List<BaseInstance> items = new List<BaseInstance>();
                    for (int i = 0; i < _endRecordInfo.formItem.Count; i++)
                    {
                        items.Add(_endRecordInfo.formItem[i]);
                    }
                    return items;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// SyncData runs before each clone so the snapshot holds the component's current state. A
        /// null list leaves any earlier start record in place.
        /// </summary>
        public void StartRecord(List<ItemFormComp> formItem)
        {
            if (formItem != null)
            {
                List<ItemDataForm> formDatas = new List<ItemDataForm>();
                for (int i = 0; i < formItem.Count; i++)
                {
                    formItem[i].SyncData();
                    formDatas.Add(formItem[i].Data.Clone() as ItemDataForm);
                }
                _startRecordInfo = new RecordInfo { formItem = formItem, formData = formDatas };
            }
        }

        /// <summary>
        /// Re-reads the components listed at StartRecord, so the end snapshot has the same count
        /// and order as the start one.
        /// </summary>
        public void EndRecord()
        {
            if (_startRecordInfo.formItem != null)
            {
                List<ItemDataForm> formDatas = new List<ItemDataForm>();
                for (int i = 0; i < _startRecordInfo.formItem.Count; i++)
                {
                    _startRecordInfo.formItem[i].SyncData();
                    formDatas.Add(_startRecordInfo.formItem[i].Data.Clone() as ItemDataForm);
                }
                _endRecordInfo = new RecordInfo { formItem = _startRecordInfo.formItem, formData = formDatas };
            }
        }

        public override void Undo()
        {
            base.Undo();
            if (IsVaild())
            {
                SetUndoRedoData(_startRecordInfo);
            }
        }

        public override void Redo()
        {
            base.Redo();
            if (IsVaild())
            {
                SetUndoRedoData(_endRecordInfo);
            }
        }

        /// <summary>
        /// Clones the stored data again, so the live form receives a fresh copy and the stored
        /// snapshot can serve later undo and redo cycles.
        /// </summary>
        private void SetUndoRedoData(RecordInfo info)
        {
            Text3DInputUtility.Instance.DeactivateInput();
            for (int i = 0; i < info.formItem.Count; i++)
            {
                ItemDataForm copyDataForm = info.formData[i].Clone() as ItemDataForm;
                ItemDataForm dataForm = info.formItem[i].itemDataForm;
                Tools.CopyField(copyDataForm, dataForm);
                // Cell text heights are refreshed before the form position is recalculated with
                // the LU corner fixed.
                FormDisplayManager.Instance.RefCellTextHeight(info.formItem[i]);
                FormDisplayManager.Instance.ReCalcFormPosition(info.formItem[i], FormDisplayManager.eFixedFormCorner.LU, false, true);
                // The transform is set from the restored data after the layout calls, so these
                // values are the ones left in place. Rotation is stored as Euler angles.
                Transform transform = info.formItem[i].Root.transform;
                transform.localPosition = copyDataForm.LocalPosition;
                transform.localRotation = Quaternion.Euler(copyDataForm.LocalRotation);
                transform.localScale = copyDataForm.LocalScale;
            }
            // Takes one snapshot of the current page after every form has been restored.
            SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
        }

        /// <summary>
        /// True only after StartRecord, given a non-null list, and then EndRecord have both run.
        /// </summary>
        public bool IsVaild()
        {
            return _startRecordInfo.formItem != null && _endRecordInfo.formItem != null;
        }
    }
}
