using System.Collections.Generic;

namespace PriviZo.UndoRedo
{
    /// <summary>
    /// 撤销重做栈：一个文件（或一次播放）的操作历史
    /// </summary>
    public class UndoRedoStack
    {
        private List<UndoRedoOperation> undoList = new List<UndoRedoOperation>();
        private List<UndoRedoOperation> redoList = new List<UndoRedoOperation>();

        public int UndoCount
        {
            get { return undoList.Count; }
        }

        public int RedoCount
        {
            get { return redoList.Count; }
        }

        /// <summary>
        /// A new operation drops the redo history.
        /// </summary>
        public void Push(UndoRedoOperation operation)
        {
            DestoryAll(redoList);
            undoList.Add(operation);
        }

        /// <summary>
        /// Moves the latest operation to the redo side and returns it; null when there is none.
        /// </summary>
        public UndoRedoOperation PopUndo()
        {
            return Move(undoList, redoList);
        }

        public UndoRedoOperation PopRedo()
        {
            return Move(redoList, undoList);
        }

        public void Clear()
        {
            DestoryAll(undoList);
            DestoryAll(redoList);
        }

        private static UndoRedoOperation Move(List<UndoRedoOperation> from, List<UndoRedoOperation> to)
        {
            if (from.Count == 0)
            {
                return null;
            }
            UndoRedoOperation operation = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            to.Add(operation);
            return operation;
        }

        private static void DestoryAll(List<UndoRedoOperation> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Destory();
            }
            list.Clear();
        }
    }
}
