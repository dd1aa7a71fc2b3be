using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for pages already added to the file: undo removes them, redo puts them back at the
    /// indexes they had when the step was made.
    /// </summary>
    public class UndoRedoPageAdd : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private List<PageInstance> listPages = new List<PageInstance>();
        private List<int> listIndexs = new List<int>();

        public UndoRedoPageAdd(FileInstance file, PageInstance page)
            : this(file, new List<PageInstance> { page })
        {
        }

        public UndoRedoPageAdd(FileInstance file, List<PageInstance> pages)
        {
            fileInstance = file;
            PageIndexHelper.Record(file, pages, listPages, listIndexs);
        }

        public override void Undo()
        {
            FileManager.Instance.RemovePage(fileInstance, listPages);
        }

        public override void Redo()
        {
            FileManager.Instance.InsertPage(fileInstance, listPages, listIndexs);
        }
    }
}
