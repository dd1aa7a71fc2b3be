using System.Collections.Generic;
using Autofac;
using EltaTix.UndoRedoOperations;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// Items the user added or deleted by hand become one undo step each call. It is told after an
    /// addition and before a deletion, while the items are still on their page; a copy of their
    /// data is kept then, because a removed item's objects are gone and it is made anew on undo
    /// or redo.
    /// </summary>
    [Register(Singleton = true)]
    public class ArtificialOperationItem
    {
        public void OnAddItem(FileInstance file, PageInstance page, BaseInstance item)
        {
            OnAddItems(file, page, new List<BaseInstance> { item });
        }

        public void OnAddItems(FileInstance file, PageInstance page, List<BaseInstance> items)
        {
            Record(file, page, items, true);
        }

        public void OnDeleteItem(FileInstance file, PageInstance page, BaseInstance item)
        {
            OnDeleteItems(file, page, new List<BaseInstance> { item });
        }

        public void OnDeleteItems(FileInstance file, PageInstance page, List<BaseInstance> items)
        {
            Record(file, page, items, false);
        }

        private void Record(FileInstance file, PageInstance page, List<BaseInstance> items, bool added)
        {
            if (file == null || page == null || items == null)
                return;
            List<BaseInstance> list = items.FindAll(item => item != null && item.Data != null);
            if (list.Count > 0)
            {
                UndoRedoManager.Instance.AddOperation(new ItemsOperation(file, page, list, added));
            }
        }

        private class ItemsOperation : UndoRedoOperation, IUndoRedoItemOperation
        {
            private readonly FileInstance _file;
            private readonly PageInstance _page;
            private readonly bool _added;
            private readonly List<BaseData> _datas = new List<BaseData>();
            private List<BaseInstance> _items;

            public ItemsOperation(FileInstance file, PageInstance page, List<BaseInstance> items, bool added)
            {
                _file = file;
                _page = page;
                _added = added;
                _items = new List<BaseInstance>(items);
                foreach (BaseInstance item in items)
                {
                    item.SyncData();
                    _datas.Add(DataConvertHelper.CopyTargetObject(item.Data) as BaseData);
                }
            }

            public List<BaseInstance> UndoEditItems
            {
                get { return _added ? new List<BaseInstance>() : _items; }
            }

            public List<BaseInstance> RedoEditItems
            {
                get { return _added ? _items : new List<BaseInstance>(); }
            }

            public override void Undo()
            {
                if (_added)
                    Remove();
                else
                    Restore();
            }

            public override void Redo()
            {
                if (_added)
                    Restore();
                else
                    Remove();
            }

            private void Remove()
            {
                FileManager.Instance.RemoveItem(_file, _page, _items);
            }

            private void Restore()
            {
                _items = new List<BaseInstance>();
                foreach (BaseData data in _datas)
                {
                    BaseInstance item = ItemInstanceFactory.CreateItemInstanceByItemData(DataConvertHelper.CopyTargetObject(data) as BaseData, _datas.Count);
                    if (item != null)
                    {
                        FileManager.Instance.AddItem(_file, _page, item);
                        _items.Add(item);
                    }
                }
                SnapshotHelper.SnapshotPage(_page);
            }
        }
    }
}
