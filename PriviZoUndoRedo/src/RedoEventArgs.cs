using System;
using System.Collections.Generic;

namespace PriviZo.UndoRedo
{
    public class RedoEventArgs : EventArgs
    {
        public UndoRedoStack Stack { get; private set; }
        public List<UndoRedoOperation> Operations { get; private set; }

        public RedoEventArgs(UndoRedoStack stack, List<UndoRedoOperation> operations)
        {
            Stack = stack;
            Operations = operations;
        }
    }
}
