using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.PPTPage;
using PriviZo.UndoRedo;
using SylaTec;
using UnityEngine;
using EltaTix.UndoRedoOperations;

namespace EltaTix
{
    /// <summary>
    /// Pastes what ClipboardCopy put on the clipboard: copied pages go in after the current page,
    /// copied items onto the current page with their actions, each as one undo step. A text or a
    /// picture copied in another program becomes a text or an image item on the current page.
    /// </summary>
    internal class ClipboardPaste
    {
        // How far, in the page's local units, each repeated paste shifts the items.
        private static readonly Vector3 PasteStep = new Vector3(20f, -20f, 0f);

        private static ClipboardPaste _instance;

        public static ClipboardPaste Instance
        {
            get { return _instance ?? (_instance = new ClipboardPaste()); }
        }

        public event EventHandler<PagePasteEventArgs> OnPagePaste;

        // Where pasted files are written before they are inserted.
        public string TempDirctory { get; set; }

        private ClipboardPaste()
        {
            ClipboardManager.Instance.OnPaste += OnPaste;
        }

        private void OnPaste(object sender, ClipboardPasteEventArgs e)
        {
            if (e == null || e.ClipboardObjects == null || FileManager.Instance.CurrentFile == null)
                return;
            List<PageData> pages = new List<PageData>();
            List<BaseData> items = new List<BaseData>();
            List<ActionData> actions = new List<ActionData>();
            foreach (object obj in e.ClipboardObjects)
            {
                if (obj is PageData)
                    pages.Add(obj as PageData);
                else if (obj is BaseData)
                    items.Add(obj as BaseData);
                else if (obj is ActionData)
                    actions.Add(obj as ActionData);
            }
            if (pages.Count > 0)
                PastePages(pages);
            else if (items.Count > 0)
                PasteItems(items, actions);
            else if (e.ClipboardObjects[0] is ClipboardTextData)
                PasteText((e.ClipboardObjects[0] as ClipboardTextData).Content);
            else if (e.ClipboardObjects[0] is ClipboardImageData)
                PasteImage((e.ClipboardObjects[0] as ClipboardImageData).Content);
        }

        // A text box holding the text, at the page's centre.
        private void PasteText(string text)
        {
            var file = FileManager.Instance.CurrentFile;
            if (file.CurrentPage == null || string.IsNullOrEmpty(text))
                return;
            PriviZo.FlyingText3D.TextInfo textInfo = PriviZo.FlyingText3D.TextInfo.DefaultTextInfo();
            textInfo.text = text;
            PriviZo.FlyingText3D.TextDataConversionUtility.AssembleParagraphs(ref textInfo);
            ItemDataText data = new ItemDataText();
            data.CopyFrom(textInfo);
            ItemText item = new ItemText(data);
            FileManager.Instance.AddItem(file, file.CurrentPage, item);
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItem(file, file.CurrentPage, item);
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
        }

        // The picture is written as a PNG under the temp folder, then inserted as a picked image file is.
        private void PasteImage(byte[] picture)
        {
            if (FileManager.Instance.CurrentFile.CurrentPage == null || picture == null || picture.Length == 0)
                return;
            try
            {
                Directory.CreateDirectory(TempDirctory);
                string path = Path.Combine(TempDirctory, Guid.NewGuid().ToString("N") + ".png");
                using (var stream = new MemoryStream(picture))
                using (var image = System.Drawing.Image.FromStream(stream))
                {
                    image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                }
                DependencyInjection.Container.Resolve<InsertItemImage>().Insert(path);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        private void PastePages(List<PageData> datas)
        {
            var file = FileManager.Instance.CurrentFile;
            int index = file.CurrentPage != null ? FileManager.Instance.GetPageIndex(file, file.CurrentPage) + 1 : file.PageCount;
            List<PageInstance> pages = new List<PageInstance>();
            List<int> indexs = new List<int>();
            foreach (PageData data in datas)
            {
                PageInstance page = new PageInstance(DataConvertHelper.CopyTargetObject(data) as PageData);
                // The copied page's items are made again from its data; they come to the scene with the page.
                foreach (BaseData itemData in page.pageData.ItemDatas)
                {
                    BaseInstance item = ItemInstanceFactory.CreateItemInstanceByItemData(itemData, page.pageData.ItemDatas.Count);
                    if (item != null)
                        page.AddItem(item, "");
                }
                page.pageData.ItemDatas.Clear();
                pages.Add(page);
                indexs.Add(index + indexs.Count);
            }
            FileManager.Instance.InsertPage(file, pages, indexs);
            UndoRedoManager.Instance.AddOperation(new UndoRedoPageAdd(file, pages));
            if (OnPagePaste != null)
                OnPagePaste(this, new PagePasteEventArgs { Pages = pages });
        }

        private void PasteItems(List<BaseData> datas, List<ActionData> actions)
        {
            var file = FileManager.Instance.CurrentFile;
            var page = file.CurrentPage;
            if (page == null)
                return;
            Vector3 offset = PasteStep * ClipboardPasteRule.Instance.NextPasteStep(page.PageID);
            List<BaseInstance> items = new List<BaseInstance>();
            List<ActionData> itemActions = new List<ActionData>();
            foreach (BaseData data in datas)
            {
                BaseData copy = DataConvertHelper.CopyTargetObject(data) as BaseData;
                if (copy == null)
                    continue;
                copy.LocalPosition += offset;
                BaseInstance item = ItemInstanceFactory.CreateItemInstanceByItemData(copy, datas.Count);
                if (item == null)
                    continue;
                items.Add(item);
                itemActions.AddRange(actions.FindAll(action => action.itemId == data.Id));
            }
            if (items.Count == 0)
                return;
            FileManager.Instance.AddItem(file, page, items, itemActions.Count > 0 ? itemActions : null);
            DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnAddItems(file, page, items);
            DependencyInjection.Container.Resolve<ItemSelection>().Select(items);
        }
    }
}
