using System;
using System.Collections.Generic;
using System.IO;
using GalroRo;
using ND3DPPTCommon;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTParse;
using UnityEngine;

namespace SylaTec.LO
{
    /// <summary>
    /// PPTX import: keeps the files being parsed and the pages whose items are still being
    /// rendered, and tells the views when a page, a file or a broken file is done. The parsed
    /// items are built by LORenderManager; it writes its files under TempDirectory.
    /// </summary>
    public class LOParseManager
    {
        private static LOParseManager _instance;

        public static LOParseManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LOParseManager();
                }
                return _instance;
            }
        }

        public event EventHandler OnParsePagesInsertCompletedEvent;
        public event EventHandler OnParseCompletedEvent;
        public event EventHandler OnFileBrokenEvent;
        public event Action<string> OnParsePageInsertCompletedEvent;
        public event Action<string, string> OnParsePageCompletedEvent;

        private readonly Dictionary<string, LOParseInfo> _parseInfos = new Dictionary<string, LOParseInfo>();
        private readonly HashSet<string> _parsingPages = new HashSet<string>();

        public string TempDirectory { get; private set; }

        /// <summary>
        /// True once the PPTX parser is running; a .pptx is refused while it is false.
        /// </summary>
        public bool IsEnable { get; private set; }

        public void Initialize(string tempDirectory)
        {
            TempDirectory = Path.Combine(tempDirectory, "LO");
            Directory.CreateDirectory(TempDirectory);
            LORenderProgressManager.OnPageItemAddCompleted += OnPageItemAddCompleted;
            LORenderManager.Instance.Init();
            IsEnable = PPTParseModule.Instance.Initialize(TempDirectory);
            PPTParseModule.Instance.OnParseCompletedEvent += OnPPTParseCompletedEvent;
            PPTParseModule.Instance.OnParseFailedEvent += OnPPTParseFailedEvent;
            PPTParseModule.Instance.OnSaveCompletedEvent += OnPPTSaveCompletedEvent;
        }

        /// <summary>
        /// Starts parsing the file; pageIndex is the page shown first (-1: the first).
        /// </summary>
        public void StartParse(string filePath, bool isImportPPT, int pageIndex)
        {
            if (!IsEnable || !File.Exists(filePath))
            {
                LogHelper.LogError("LOParseManager: cannot parse " + filePath);
                OnFileBrokenEvent?.Invoke(this, EventArgs.Empty);
                return;
            }
            LOParseInfo info = new LOParseInfo();
            info.fileId = Guid.NewGuid().ToString();
            info.filePath = filePath;
            info.isImportPPT = isImportPPT;
            info.pageIndex = pageIndex;
            _parseInfos[info.fileId] = info;
            PPTParseModule.Instance.Parse(info.fileId, filePath);
        }

        // The parser answers on its own thread; the file is built on the main thread.
        private void OnPPTParseCompletedEvent(string parseId, List<LOSlideData> slides)
        {
            Loom.QueueOnMainThread(() => InsertPages(parseId, slides));
        }

        private void OnPPTParseFailedEvent(string parseId, string error)
        {
            Loom.QueueOnMainThread(() =>
            {
                if (_parseInfos.Remove(parseId))
                {
                    OnFileBrokenEvent?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        private void OnPPTSaveCompletedEvent(string fileId, string savePath, string error, bool result)
        {
            LOSaveFactory.GetInstance(fileId ?? string.Empty).SaveCompleted(savePath, error, result);
        }

        // Makes the new file with a page for each slide, then hands each slide's elements to the
        // item factory, whose items the render manager adds to their pages frame by frame.
        private void InsertPages(string parseId, List<LOSlideData> slides)
        {
            LOParseInfo info;
            // A parse stopped meanwhile is dropped.
            if (!_parseInfos.TryGetValue(parseId, out info))
            {
                return;
            }
            _parseInfos.Remove(parseId);
            // A file without slides is refused as broken.
            if (slides.Count == 0)
            {
                OnFileBrokenEvent?.Invoke(this, EventArgs.Empty);
                return;
            }
            FileManager fileManager = FileManager.Instance;
            FileInstance file = fileManager.AddNewFile();
            fileManager.InvokeFileOpenStart(file, info.filePath);
            fileManager.SwitchCurrentFile(file);
            info.fileId = file.Data.Id;
            _parseInfos[info.fileId] = info;

            var pages = new List<PageInstance>();
            for (int i = 0; i < slides.Count; i++)
            {
                PageInstance page = fileManager.CreateBlankPage(file, i);
                page.Data.Width = slides[i].PageData.Width;
                page.Data.Height = slides[i].PageData.Height;
                pages.Add(page);
                _parsingPages.Add(page.PageID);
                OnParsePageInsertCompletedEvent?.Invoke(page.PageID);
            }
            OnParsePagesInsertCompletedEvent?.Invoke(this, EventArgs.Empty);
            fileManager.SwitchCurrentPage(file, info.pageIndex >= 0 && info.pageIndex < slides.Count ? info.pageIndex : 0);

            // The render manager runs before the elements go to the factory: a picture the render SDK
            // sends back while later slides are still being handed over is taken, not dropped.
            LORenderManager.Instance.DoParse();
            for (int i = 0; i < slides.Count; i++)
            {
                var factory = new LOItemInstanceFactory(info.fileId, pages[i].PageID)
                {
                    PageData = slides[i].PageData,
                    PageIndex = i,
                    PrevPageIndex = info.prevPageIndex,
                    FilePath = info.filePath,
                    SvgDrawer = new WindowsSvgDrawer { PageIndex = i },
                };
                int count = 0;
                foreach (LOSlideItemData slideItem in slides[i].ItemList)
                {
                    count += factory.GetSlideItemParseResultCount(slideItem);
                }
                if (count == 0)
                {
                    OnPageItemAddCompleted(info.fileId, pages[i].PageID, null);
                    continue;
                }
                LORenderProgressManager.GetInstance(info.fileId).SetPageItemCount(pages[i].PageID, count);
                string pageId = pages[i].PageID;
                List<AnimData> animList = slides[i].AnimList;
                foreach (LOSlideItemData slideItem in slides[i].ItemList)
                {
                    factory.ParseSlideItem(slideItem, (item, itemData) => LORenderManager.Instance.AddRenderTask(info.fileId, pageId, itemData.xmlId, item, animList, itemData));
                }
            }
            fileManager.InvokeFileOpenCompeleted(file, info.filePath, true);
        }

        private void OnPageItemAddCompleted(string fileId, string pageId, List<LORenderManager.RenderItemInstance> items)
        {
            _parsingPages.Remove(pageId);
            OnParsePageCompletedEvent?.Invoke(fileId, pageId);
            if (_parsingPages.Count == 0 && _parseInfos.Remove(fileId))
            {
                OnParseCompletedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool CheckPageParsing(string pageId)
        {
            return !string.IsNullOrEmpty(pageId) && _parsingPages.Contains(pageId);
        }

        /// <summary>
        /// Stops rendering the closed file's items.
        /// </summary>
        public void StopParse(FileInstance file)
        {
            if (file?.Data != null && _parseInfos.Remove(file.Data.Id))
            {
                LORenderManager.Instance.StopRenderTask();
                _parsingPages.Clear();
            }
        }

        /// <summary>
        /// Stops every parse and render; releases the renderer's SDK unless it is kept for the
        /// editor (Unity keeps a native library loaded between plays).
        /// </summary>
        public void DoRelease(bool keepRenderSdk = false)
        {
            LORenderProgressManager.OnPageItemAddCompleted -= OnPageItemAddCompleted;
            PPTParseModule.Instance.OnParseCompletedEvent -= OnPPTParseCompletedEvent;
            PPTParseModule.Instance.OnParseFailedEvent -= OnPPTParseFailedEvent;
            PPTParseModule.Instance.OnSaveCompletedEvent -= OnPPTSaveCompletedEvent;
            LORenderManager.Instance.StopRenderTask();
            if (!keepRenderSdk)
            {
                LORenderManager.Instance.ReleaseRenderSdk();
            }
            _parseInfos.Clear();
            _parsingPages.Clear();
            IsEnable = false;
        }
    }
}
