using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for deleting pages; made while the pages are still in the file, so their indexes
    /// are known. Undo inserts them back at those indexes, redo removes them again.
    /// </summary>
    public class UndoRedoPageDelete : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private List<PageInstance> listPages = new List<PageInstance>();
        private List<int> listIndexs = new List<int>();

        public UndoRedoPageDelete(FileInstance file, List<PageInstance> pages)
        {
            fileInstance = file;
            PageIndexHelper.Record(file, pages, listPages, listIndexs);
        }

        public override void Undo()
        {
            FileManager.Instance.InsertPage(fileInstance, listPages, listIndexs);
        }

        public override void Redo()
        {
            FileManager.Instance.RemovePage(fileInstance, listPages);
        }
    }
}
