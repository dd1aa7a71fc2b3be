using System;
using System.Collections.Generic;

namespace PriviZo.UndoRedo
{
    /// <summary>
    /// 撤销重做管理：操作进当前栈；每个栈可映射到一个对象（如文件）
    /// </summary>
    public class UndoRedoManager
    {
        private static UndoRedoManager _instance = null;

        public static UndoRedoManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UndoRedoManager();
                }
                return _instance;
            }
        }

        public event EventHandler<UndoRedoOpeationAddEventArgs> OnOperationAdded;
        public event EventHandler<UndoRedoOpeationClearEventArgs> OnOperationClear;
        public event EventHandler<UndoEventArgs> OnUndoCompeleted;
        public event EventHandler<RedoEventArgs> OnRedoCompeleted;
        public event EventHandler<UndoRedoStackChangeEventArgs> OnUndoRedoStackChanged;

        private UndoRedoStack currentStack = new UndoRedoStack();
        private Dictionary<object, UndoRedoStack> mappings = new Dictionary<object, UndoRedoStack>();

        public void AddOperation(UndoRedoOperation operation)
        {
            if (operation == null)
            {
                return;
            }
            currentStack.Push(operation);
            if (OnOperationAdded != null)
            {
                OnOperationAdded(this, new UndoRedoOpeationAddEventArgs(currentStack, operation));
            }
        }

        public void Undo()
        {
            UndoRedoOperation operation = currentStack.PopUndo();
            if (operation == null)
            {
                return;
            }
            Run(operation.Undo);
            if (OnUndoCompeleted != null)
            {
                OnUndoCompeleted(this, new UndoEventArgs(currentStack, new List<UndoRedoOperation> { operation }));
            }
        }

        public void Redo()
        {
            UndoRedoOperation operation = currentStack.PopRedo();
            if (operation == null)
            {
                return;
            }
            Run(operation.Redo);
            if (OnRedoCompeleted != null)
            {
                OnRedoCompeleted(this, new RedoEventArgs(currentStack, new List<UndoRedoOperation> { operation }));
            }
        }

        /// <summary>
        /// 清空当前栈
        /// </summary>
        public void ClearOperation()
        {
            currentStack.Clear();
            if (OnOperationClear != null)
            {
                OnOperationClear(this, new UndoRedoOpeationClearEventArgs(currentStack));
            }
        }

        public int GetUndoCount()
        {
            return currentStack.UndoCount;
        }

        public int GetRedoCount()
        {
            return currentStack.RedoCount;
        }

        public void SetStackMappingObject(object mappingObject, UndoRedoStack stack)
        {
            if (mappingObject != null && stack != null)
            {
                mappings[mappingObject] = stack;
            }
        }

        public void ClearStackMappingObjectByMappingObject(object mappingObject)
        {
            if (mappingObject != null)
            {
                mappings.Remove(mappingObject);
            }
        }

        /// <summary>
        /// The object the stack is mapped to; null if none.
        /// </summary>
        public object GetStackMappingObject(UndoRedoStack stack)
        {
            foreach (var pair in mappings)
            {
                if (pair.Value == stack)
                {
                    return pair.Key;
                }
            }
            return null;
        }

        public UndoRedoStack GetMappingObjectStack(object mappingObject)
        {
            UndoRedoStack stack = null;
            if (mappingObject != null)
            {
                mappings.TryGetValue(mappingObject, out stack);
            }
            return stack;
        }

        public int GetMappingObjectUndoCount(object mappingObject)
        {
            UndoRedoStack stack = GetMappingObjectStack(mappingObject);
            return stack != null ? stack.UndoCount : 0;
        }

        /// <summary>
        /// Makes the stack current and maps it to the object; a null stack gives a new empty one.
        /// </summary>
        public void SetCurrentUndoRedoStack(object mappingObject, UndoRedoStack stack)
        {
            UndoRedoStack oldStack = currentStack;
            currentStack = stack ?? new UndoRedoStack();
            SetStackMappingObject(mappingObject, currentStack);
            if (OnUndoRedoStackChanged != null)
            {
                OnUndoRedoStackChanged(this, new UndoRedoStackChangeEventArgs(oldStack, currentStack));
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
            }
        }
    }
}
