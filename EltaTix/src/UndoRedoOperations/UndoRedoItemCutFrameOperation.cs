using PriviZo.UndoRedo;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for scaling the cut frame: its size and position before and at EndRecord.
    /// </summary>
    public class UndoRedoItemCutFrameOperation : UndoRedoOperation
    {
        private RectTransform cutFrame;
        private Vector2 oldSize;
        private Vector3 oldPosition;
        private Vector2 newSize;
        private Vector3 newPosition;

        public UndoRedoItemCutFrameOperation(RectTransform frame)
        {
            cutFrame = frame;
            oldSize = frame.sizeDelta;
            oldPosition = frame.localPosition;
        }

        public void EndRecord(RectTransform frame)
        {
            cutFrame = frame;
            newSize = frame.sizeDelta;
            newPosition = frame.localPosition;
        }

        public override void Undo()
        {
            Apply(oldSize, oldPosition);
        }

        public override void Redo()
        {
            Apply(newSize, newPosition);
        }

        private void Apply(Vector2 size, Vector3 position)
        {
            if (cutFrame != null)
            {
                cutFrame.sizeDelta = size;
                cutFrame.localPosition = position;
            }
        }
    }
}
