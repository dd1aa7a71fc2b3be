using Autofac;
using BasicOperation;
using EltaTix.UndoRedoOperations;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Records an item that the move gizmo has moved as one undo step. The gizmo reports world
    /// positions; the undo step keeps local ones.
    /// </summary>
    [Register(Singleton = true)]
    public class DealItemBasicOperation
    {
        public void RegistListener()
        {
            OperationManager.Instance.RegisterCustomGizmoEventObjectsMoveEndListener(OnMoveEnd);
        }

        public void RemoveListener()
        {
            OperationManager.Instance.RemoveCustomGizmoEventObjectsMoveEndListener(OnMoveEnd);
        }

        private void OnMoveEnd(GameObject obj, Vector3 preLocation, Vector3 afterLocation)
        {
            BaseInstance item = FileManager.Instance.GetItem(obj);
            if (item == null || FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            Transform trans = item.Root.transform;
            Vector3 oldLocalPosition = trans.parent != null ? trans.parent.InverseTransformPoint(preLocation) : preLocation;
            UndoRedoItemModify undoRedoItemModify = new UndoRedoItemModify(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, item,
                oldLocalPosition, trans.localEulerAngles, trans.localScale, item.Data.Width, item.Data.Height,
                trans.localPosition, trans.localEulerAngles, trans.localScale, item.Data.Width, item.Data.Height);
            if (undoRedoItemModify.HaveChange())
            {
                PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(undoRedoItemModify);
            }
        }
    }
}
