using System;

namespace PriviZo.UndoRedo
{
    public class UndoRedoOpeationAddEventArgs : EventArgs
    {
        public UndoRedoStack Stack { get; private set; }
        public UndoRedoOperation Operation { get; private set; }

        public UndoRedoOpeationAddEventArgs(UndoRedoStack stack, UndoRedoOperation operation)
        {
            Stack = stack;
            Operation = operation;
        }
    }
}
