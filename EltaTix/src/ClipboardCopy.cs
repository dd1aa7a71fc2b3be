/*
 * Copies or cuts the current item selection, or a list of pages, onto the shared ClipboardManager.
 * Each object first syncs its data, and then DataConvertHelper makes a copy of that data. For
 * items, the current page's actions whose itemId matches a copied item are copied too and stored
 * beside the item data, and a paste group is recorded for the page through ClipboardPasteRule.
 * Cutting always copies first, then hands the originals to a delete operation and removes them
 * from the page or file.
 */
using System;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using PriviZo.ActionComponent;
using System.Linq;
using Autofac;
using PriviZo.UndoRedo;
using PriviZo.PPTPage;
using UnityEngine;
using System.Collections.Generic;
using EltaTix.UndoRedoOperations;
using SylaTec;
using GalroRo;

namespace EltaTix
{
    class ClipboardCopy
    {
        /// <summary>
        /// Lazily created singleton. The double-checked lock in Instance stops two threads from
        /// both creating it when they see null at the same time.
        /// </summary>
        private static ClipboardCopy instance = null;
        private static object locker = new object();
        public static ClipboardCopy Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ClipboardCopy();
                        }
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private ClipboardCopy()
        {

        }
        /// <summary>
        /// Returns true only when the selection held at least one item. A null or empty selection
        /// copies nothing and returns false.
        /// </summary>
        public bool CopyItems()
        {
            //获取选中的item
            var selection = DependencyInjection.Container.Resolve<ItemSelection>();
            List<BaseInstance> selecitemtems = selection.GetSelectedItems();

            CopyItems(selecitemtems);

            return selecitemtems != null && selecitemtems.Count > 0;
        }
        public void CutItems()
        {
            //获取选中的item
            var selection = DependencyInjection.Container.Resolve<ItemSelection>();
            List<BaseInstance> selecitemtems = selection.GetSelectedItems();

            //复制到粘贴板
            CopyItems(selecitemtems);

            //do
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null
                && selecitemtems != null && selecitemtems.Count > 0)
            {

                // The deletion goes to ArtificialOperationItem before RemoveItem takes the items
                // off the page. Both steps need a current file and page; without them the items
                // are copied but stay in place.
                var artOp = DependencyInjection.Container.Resolve<ArtificialOperationItem>();
                artOp.OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selecitemtems);

                //前端
                FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selecitemtems);
            }
        }
        public void CopyItems(List<BaseInstance> items)
        {
            if (items != null && items.Count > 0)
            {

                List<object> listCopyItems = new List<object>();
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    if (item != null)
                    {
                        // SyncData runs before copying so the copied Data reflects the live
                        // instance.
                        item.SyncData();


                        //复制item
                        BaseData itembasedata = SylaTec.DataConvertHelper.CopyTargetObject(item.Data) as BaseData;
                        // Null entries and data that does not convert to BaseData are skipped, so
                        // the list can be shorter than items.
                        if (itembasedata != null)
                        {
                            listCopyItems.Add(itembasedata);
                        }


                    }

                }

                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    List<ActionData> actions = FileManager.Instance.GetActions(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage);
                    //复制动作
                    if (actions != null)
                    {

                        // Only actions whose itemId belongs to a non-null item are copied. For
                        // example, selecting A and B on a page with one action on A and two on C
                        // copies one action.
                        var itemIds = items.Where(itemx => itemx != null).Select(itemx => itemx.Data.Id).ToList();

                        actions.ForEach(actionData =>
                        {
                            if (itemIds.Contains(actionData.itemId))
                            {
                                ActionData actionDataCopy = ActionHelper.CopyActionData(actionData);
                                listCopyItems.Add(actionDataCopy);
                            }
                        });
                    }
                }

                // Copied actions alone also make the count positive. When nothing was copied, the
                // clipboard and paste rules are left untouched.
                if (listCopyItems.Count > 0)
                {
                    //根据选中的物体，计算需要粘贴的策略
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        // The paste group is keyed by the page id and is given the original items
                        // list. RefreshPasteGroup runs even when there is no current page.
                        ClipboardPasteRule.Instance.AddPasteGroup(FileManager.Instance.CurrentFile.CurrentPage.PageID, items);
                    }
                    ClipboardPasteRule.Instance.RefreshPasteGroup();

                    ClipboardManager.Instance.Add(listCopyItems);
                }
            }
        }

        public void CopyPages(List<PageInstance> listPages)
        {
            if (listPages != null && listPages.Count > 0)
            {

                // Pages are synced and copied the same way as items, but no actions or paste
                // groups are recorded for them.
                List<object> listCopyItems = new List<object>();
                for (int i = 0; i < listPages.Count; i++)
                {
                    var item = listPages[i];
                    item.SyncData();


                    //复制item
                    BaseData itembasedata = SylaTec.DataConvertHelper.CopyTargetObject(item.Data) as BaseData;
                    if (itembasedata != null)
                    {
                        listCopyItems.Add(itembasedata);
                    }

                }

                if (listCopyItems.Count > 0)
                {
                    ClipboardManager.Instance.Add(listCopyItems);
                }
            }
        }

        public void CutPages(List<PageInstance> listPages)
        {
            //复制到粘贴板
            CopyPages(listPages);

            //do
            if (FileManager.Instance.CurrentFile != null && listPages != null && listPages.Count > 0)
            {
                //文档
                UndoRedoPageDelete undopagedel = new UndoRedoPageDelete(FileManager.Instance.CurrentFile, listPages);
                // The page-delete operation is registered with UndoRedoManager before RemovePage
                // runs, and only when a current file exists.
                UndoRedoManager.Instance.AddOperation(undopagedel);

                //前端
                FileManager.Instance.RemovePage(FileManager.Instance.CurrentFile, listPages);
            }
        }

    }
}
