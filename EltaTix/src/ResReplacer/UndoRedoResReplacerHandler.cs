using System.Collections.Generic;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using SylaTec;

namespace EltaTix.ResReplacer
{
    /// <summary>
    /// One undo step for a replacement: undo takes the new items off their pages and makes the
    /// old ones anew from copies of their data, redo the other way round. The old items are
    /// copied when set, while they are still on their pages.
    /// </summary>
    public class UndoRedoResReplacerHandler : UndoRedoOperation, IUndoRedoResReplacerHandler
    {
        private class Entry
        {
            public FileInstance File;
            public PageInstance Page;
            public BaseData Data;
            public BaseInstance Item;
        }

        private List<Entry> _oldEntries = new List<Entry>();
        private List<Entry> _newEntries = new List<Entry>();

        public void SetOldItems(List<BaseInstance> oldItems)
        {
            _oldEntries = Entries(oldItems);
        }

        public void SetNewItems(List<BaseInstance> newItems)
        {
            _newEntries = Entries(newItems);
        }

        public void Record()
        {
            if (_newEntries.Count > 0)
            {
                UndoRedoManager.Instance.AddOperation(this);
            }
        }

        public override void Undo()
        {
            Remove(_newEntries);
            Restore(_oldEntries);
        }

        public override void Redo()
        {
            Remove(_oldEntries);
            Restore(_newEntries);
        }

        private static List<Entry> Entries(List<BaseInstance> items)
        {
            var entries = new List<Entry>();
            foreach (BaseInstance item in items)
            {
                FileInstance file = FileManager.Instance.GetFileByItem(item);
                PageInstance page = file?.GetPageByItem(item);
                if (page == null)
                    continue;
                item.SyncData();
                entries.Add(new Entry { File = file, Page = page, Item = item, Data = DataConvertHelper.CopyTargetObject(item.Data) as BaseData });
            }
            return entries;
        }

        private static void Remove(List<Entry> entries)
        {
            foreach (Entry entry in entries)
            {
                FileManager.Instance.RemoveItem(entry.File, entry.Page, entry.Item);
            }
        }

        private static void Restore(List<Entry> entries)
        {
            foreach (Entry entry in entries)
            {
                entry.Item = ItemInstanceFactory.CreateItemInstanceByItemData(DataConvertHelper.CopyTargetObject(entry.Data) as BaseData, entries.Count);
                if (entry.Item != null)
                {
                    FileManager.Instance.AddItem(entry.File, entry.Page, entry.Item);
                }
            }
        }
    }
}
