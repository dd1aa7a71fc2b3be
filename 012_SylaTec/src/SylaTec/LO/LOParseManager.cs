using System;
using System.Collections.Generic;
using System.IO;
using GalroRo;
using PriviZo.PPTFile;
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
