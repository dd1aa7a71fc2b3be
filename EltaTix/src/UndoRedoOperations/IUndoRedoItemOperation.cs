/*
 * Contract exposing two item lists, one for undo edits and one for redo edits.
 */
using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
namespace EltaTix.UndoRedoOperations
{
    public  interface IUndoRedoItemOperation
    {
         List<BaseInstance> UndoEditItems { get; }
         List<BaseInstance> RedoEditItems { get; }
    }    
}
