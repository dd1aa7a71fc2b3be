using System;

namespace PriviZo.UndoRedo
{
    public class UndoRedoStackChangeEventArgs : EventArgs
    {
        public UndoRedoStack OldStack { get; private set; }
        public UndoRedoStack CurrentStack { get; private set; }

        public UndoRedoStackChangeEventArgs(UndoRedoStack oldStack, UndoRedoStack currentStack)
        {
            OldStack = oldStack;
            CurrentStack = currentStack;
        }
    }
}
