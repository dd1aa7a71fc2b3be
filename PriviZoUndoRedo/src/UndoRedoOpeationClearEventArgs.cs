using System;

namespace PriviZo.UndoRedo
{
    public class UndoRedoOpeationClearEventArgs : EventArgs
    {
        public UndoRedoStack Stack { get; private set; }

        public UndoRedoOpeationClearEventArgs(UndoRedoStack stack)
        {
            Stack = stack;
        }
    }
}
