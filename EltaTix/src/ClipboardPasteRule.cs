using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace EltaTix
{
    /// <summary>
    /// 粘贴策略: items pasted onto the page they were copied from are shifted one more step per
    /// paste, so copies do not cover the original or each other; on any other page they keep
    /// their place. Copying anew starts the count again.
    /// </summary>
    internal class ClipboardPasteRule
    {
        private static ClipboardPasteRule _instance;

        public static ClipboardPasteRule Instance
        {
            get { return _instance ?? (_instance = new ClipboardPasteRule()); }
        }

        private string _pageId;
        private int _pasteCount;

        public void AddPasteGroup(string pageId, List<BaseInstance> items)
        {
            _pageId = pageId;
        }

        public void RefreshPasteGroup()
        {
            _pasteCount = 0;
        }

        // How many steps a paste onto the page shifts the items; counts the paste.
        public int NextPasteStep(string pageId)
        {
            if (pageId != _pageId)
                return 0;
            _pasteCount++;
            return _pasteCount;
        }
    }
}
