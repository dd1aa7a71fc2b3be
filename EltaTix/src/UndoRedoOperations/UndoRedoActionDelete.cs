using System.Collections.Generic;
using System.Linq;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using SylaTec;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for deleted animations: undo adds each action back at its former index, redo
    /// removes them again.
    /// </summary>
    public class UndoRedoActionDelete : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private PageInstance pageInstance;
        private List<ActionUndoRedoInfo> listInfos;

        public UndoRedoActionDelete(FileInstance file, PageInstance page, List<ActionUndoRedoInfo> infos)
        {
            fileInstance = file;
            pageInstance = page;
            listInfos = infos.OrderBy(x => x.actionIndex).ToList();
        }

        public override void Undo()
        {
            FileManager.Instance.AddAction(fileInstance, pageInstance, listInfos.Select(x => x.actionData).ToList(), listInfos.Select(x => x.actionIndex).ToList());
        }

        public override void Redo()
        {
            FileManager.Instance.RemoveAction(fileInstance, pageInstance, listInfos.Select(x => x.actionData).ToList());
        }
    }
}
