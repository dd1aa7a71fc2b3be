/*
 * Records a display template change on pages so it can be undone and redone. Each operation
 * snapshots seven values per page into an object array keyed by the page, in a fixed slot order:
 * template id, page size, page size value, place type, position, rotation and scale. Both classes
 * rebuild page visuals only through DisplayTemplateManager. ClearTemplate drops the templates for
 * a page list, and CreateTemplate builds them from whatever values the pages hold at that moment.
 * Every restore therefore writes the page fields first and calls CreateTemplate afterwards.
 */
using System.Collections.Generic;
using Autofac;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.UndoRedo;
using PriviZo.PPTPage;
using UnityEngine;
using GalroRo;

namespace EltaTix
{
    /// <summary>
    /// Apply operation that keeps two snapshots and swaps between them: the caller's record of the
    /// state before the change, and the state read from the pages at construction.
    /// </summary>
    class UndoRedoDisplayTemplateApply : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private List<PageInstance> listPages;
        //原始数据
        private Dictionary<PageInstance, object[]> dicOriginalRecord = new Dictionary<PageInstance, object[]>();
        //修改后的数据
        private Dictionary<PageInstance, object[]> dicRecord = new Dictionary<PageInstance, object[]>();

        /// <summary>
        /// The pages' current values become the redo snapshot, so this must be built after the new
        /// template values are already on the pages. originalRecord must use the same seven-slot
        /// layout. A page listed twice makes Dictionary.Add throw.
        /// </summary>
        public UndoRedoDisplayTemplateApply(FileInstance file, List<PageInstance> pages, Dictionary<PageInstance,object[]> originalRecord)
        {
            fileInstance = file;
            listPages = pages;
            dicOriginalRecord = originalRecord;
            if(listPages!=null)
            {
                for(int i =0;i< listPages.Count;i++)
                {
                    PageInstance page = listPages[i];
                    if(page!=null)
                    {
                        // Position, rotation and scale are Vector3 structs stored boxed, so later
                        // edits to the page do not alter this snapshot.
                        object[] data = new object[7] { page.DisplayTemplateId, page.DisplayTemplatePageSize, page.DisplayTemplatePageSizeValue, page.DisplayTemplatePlaceType, page.DisplayTemplatePosition, page.DisplayTemplateRotation, page.DisplayTemplateScale };
                        dicRecord.Add(page, data);
                    }
                }
            }
        }

        /// <summary>
        /// Clears first, then restores the post-change values and recreates templates for every
        /// listed page. Pages missing from the snapshot keep their current fields but are still
        /// passed to CreateTemplate.
        /// </summary>
        public override void Redo()
        {
            //清除模板
            DisplayTemplateManager.Instance.ClearTemplate(fileInstance, listPages);
            //恢复修改后的数据
            if (listPages != null)
            {
                for (int i = 0; i < listPages.Count; i++)
                {
                    PageInstance page = listPages[i];
                    if (page != null)
                    {
                        if (dicRecord != null && dicRecord.ContainsKey(page))
                        {
                            // Each unboxing cast must match the stored type exactly, and the slot
                            // index must mirror the constructor's array order.
                            page.DisplayTemplateId = (string)dicRecord[page][0];
                            page.DisplayTemplatePageSize = (int)dicRecord[page][1];
                            page.DisplayTemplatePageSizeValue = (float)dicRecord[page][2];
                            page.DisplayTemplatePlaceType = (int)dicRecord[page][3];
                            page.DisplayTemplatePosition = (Vector3)dicRecord[page][4];
                            page.DisplayTemplateRotation = (Vector3)dicRecord[page][5];
                            page.DisplayTemplateScale = (Vector3)dicRecord[page][6];
                        }
                    }
                }
            }
            //创建模板
            DisplayTemplateManager.Instance.CreateTemplate(fileInstance, listPages);
        }

        /// <summary>
        /// Unlike Redo, only pages whose restored template id is non-empty are recreated, so a page
        /// that had no template before the change stays cleared. Example: page A restored to id
        /// "t1" and page B restored to an empty id means only A goes to CreateTemplate.
        /// </summary>
        public override void Undo()
        {
            DisplayTemplateManager.Instance.ClearTemplate(fileInstance, listPages);
            List<PageInstance> listTemp = new List<PageInstance>();
            if (listPages!=null)
            {
                for (int i = 0; i < listPages.Count; i++)
                {
                    PageInstance page = listPages[i];
                    if (page != null)
                    {
                        if (dicOriginalRecord != null && dicOriginalRecord.ContainsKey(page))
                        {
                            page.DisplayTemplateId = (string)dicOriginalRecord[page][0];
                            page.DisplayTemplatePageSize = (int)dicOriginalRecord[page][1];
                            page.DisplayTemplatePageSizeValue = (float)dicOriginalRecord[page][2];
                            page.DisplayTemplatePlaceType = (int)dicOriginalRecord[page][3];
                            page.DisplayTemplatePosition = (Vector3)dicOriginalRecord[page][4];
                            page.DisplayTemplateRotation = (Vector3)dicOriginalRecord[page][5];
                            page.DisplayTemplateScale = (Vector3)dicOriginalRecord[page][6];
                        }

                        if (!string.IsNullOrEmpty(page.DisplayTemplateId))
                        {
                            listTemp.Add(page);
                        }
                    }
                }
            }
            DisplayTemplateManager.Instance.CreateTemplate(fileInstance, listTemp);
        }
    }

    /// <summary>
    /// Clear operation that snapshots the pages at construction so Undo can put their template
    /// values back after a clear.
    /// </summary>
    class UndoRedoDisplayTemplateClear : UndoRedoOperation
    {
        private FileInstance fileInstance;
        private List<PageInstance> listPages;
        private Dictionary<PageInstance, object[]> dicRecord = new Dictionary<PageInstance, object[]>();

        /// <summary>
        /// Must be built before the clear happens, because the snapshot is read from the pages'
        /// current values here. Duplicate pages make Add throw.
        /// </summary>
        public UndoRedoDisplayTemplateClear(FileInstance file, List<PageInstance> pages)
        {
            fileInstance = file;
            listPages = pages;
            if (listPages != null)
            {
                for (int i = 0; i < listPages.Count; i++)
                {
                    PageInstance page = pages[i];
                    if (page != null)
                    {
                        object[] data = new object[7] { page.DisplayTemplateId, page.DisplayTemplatePageSize, page.DisplayTemplatePageSizeValue, page.DisplayTemplatePlaceType, page.DisplayTemplatePosition, page.DisplayTemplateRotation, page.DisplayTemplateScale };
                        dicRecord.Add(page, data);
                    }
                }
            }
        }

        /// <summary>
        /// Redo only calls ClearTemplate and writes no page fields itself.
        /// </summary>
        public override void Redo()
        {
            DisplayTemplateManager.Instance.ClearTemplate(fileInstance, listPages);
        }

        /// <summary>
        /// Writes the snapshot back, then recreates templates for all listed pages, including those
        /// whose stored id was empty. ClearTemplate is not called first.
        /// </summary>
        public override void Undo()
        {
            if (listPages!=null)
            {
                for (int i = 0; i < listPages.Count; i++)
                {
                    PageInstance page = listPages[i];
                    if (page != null)
                    {
                        if (dicRecord.ContainsKey(page))
                        {
                            page.DisplayTemplateId = (string)dicRecord[page][0];
                            page.DisplayTemplatePageSize = (int)dicRecord[page][1];
                            page.DisplayTemplatePageSizeValue = (float)dicRecord[page][2];
                            page.DisplayTemplatePlaceType = (int)dicRecord[page][3];
                            page.DisplayTemplatePosition = (Vector3)dicRecord[page][4];
                            page.DisplayTemplateRotation = (Vector3)dicRecord[page][5];
                            page.DisplayTemplateScale = (Vector3)dicRecord[page][6];
                        }
                    }
                }
            }
            DisplayTemplateManager.Instance.CreateTemplate(fileInstance, listPages);
        }
    }
}
