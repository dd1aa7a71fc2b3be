using System.Collections.Generic;
using System.Linq;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for moving pages: undo moves them back to their previous indexes, redo to their
    /// target indexes. The pages go in by ascending index so each index holds.
    /// </summary>
    public class UndoRedoPageMove : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private List<PageInstance> listPages;
        private List<int> listPreIndexs;
        private List<int> listTargetIndexs;

        public UndoRedoPageMove(FileInstance file, List<PageInstance> pages, List<int> preIndexs, List<int> targetIndexs)
        {
            fileInstance = file;
            listPages = new List<PageInstance>(pages);
            listPreIndexs = new List<int>(preIndexs);
            listTargetIndexs = new List<int>(targetIndexs);
        }

        public override void Undo()
        {
            Move(listTargetIndexs, listPreIndexs);
        }

        public override void Redo()
        {
            Move(listPreIndexs, listTargetIndexs);
        }

        private void Move(List<int> fromIndexs, List<int> toIndexs)
        {
            if (listPages.Count != fromIndexs.Count || listPages.Count != toIndexs.Count)
            {
                return;
            }
            var order = Enumerable.Range(0, listPages.Count).OrderBy(i => toIndexs[i]).ToList();
            FileManager.Instance.MovePage(fileInstance, order.Select(i => listPages[i]).ToList(),
                order.Select(i => fromIndexs[i]).ToList(), order.Select(i => toIndexs[i]).ToList());
        }
    }
}
