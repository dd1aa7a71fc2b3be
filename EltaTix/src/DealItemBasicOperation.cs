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
    /// positions; the undo step keeps local ones. A resize or turn by the gizmo's other handles is
    /// one undo step too, bracketed as the keyboard's are.
    /// </summary>
    [Register(Singleton = true)]
    public class DealItemBasicOperation
    {
        public void RegistListener()
        {
            OperationManager.Instance.RegisterCustomGizmoEventObjectsMoveEndListener(OnMoveEnd);
            GizmoEventHandler.OnGMouseBeginDrag += OnGizmoBeginDrag;
            GizmoEventHandler.OnGMouseEndDrag += OnGizmoEndDrag;
        }

        public void RemoveListener()
        {
            OperationManager.Instance.RemoveCustomGizmoEventObjectsMoveEndListener(OnMoveEnd);
            GizmoEventHandler.OnGMouseBeginDrag -= OnGizmoBeginDrag;
            GizmoEventHandler.OnGMouseEndDrag -= OnGizmoEndDrag;
        }

        private void OnGizmoBeginDrag(GizmoEventInfo eventInfo)
        {
            if (eventInfo.gizmoKind != GizmoKind.GizmoZMove)
                ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
        }

        private void OnGizmoEndDrag(GizmoEventInfo eventInfo)
        {
            if (eventInfo.gizmoKind != GizmoKind.GizmoZMove)
                ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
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
