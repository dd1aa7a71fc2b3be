using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.PPTPage;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Pages of a file with their indexes, in ascending index order, so inserting them back one by
    /// one restores each index.
    /// </summary>
    static class PageIndexHelper
    {
        public static void Record(FileInstance file, List<PageInstance> pages, List<PageInstance> listPages, List<int> listIndexs)
        {
            var sorted = new SortedList<int, PageInstance>();
            if (pages != null)
            {
                foreach (PageInstance page in pages)
                {
                    int index = FileManager.Instance.GetPageIndex(file, page);
                    if (index >= 0 && !sorted.ContainsKey(index))
                    {
                        sorted.Add(index, page);
                    }
                }
            }
            listIndexs.AddRange(sorted.Keys);
            listPages.AddRange(sorted.Values);
        }
    }
}
