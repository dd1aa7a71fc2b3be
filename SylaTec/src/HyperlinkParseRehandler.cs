/*
 * Post-processes parsed hyperlinks. A page-switch link of the FirstFile kind arrives with only a
 * page index, so its PageId is filled in from the file given at construction, and every other link
 * is left unchanged.
 */
using PriviZo.Hyperlink;
using GalroRo;
using SylaTec.LO;

namespace SylaTec
{
	public class HyperlinkParseRehandler : IHyperlinkParseRehandler
	{
        private string _fileId;

        public HyperlinkParseRehandler(string fileId)
        {
            _fileId = fileId;
        }

		public void Handle(IHyperlinkData hyperlinkData)
		{
			if(hyperlinkData is HyperlinkSwitchPageData)
            {
                var switchPageData = hyperlinkData as HyperlinkSwitchPageData;
                if (switchPageData.SwitchPageType == HyperlinkSwitchPageType.FirstFile)
                {
                    // Looks up the file by the stored id, then the page at the link's index within
                    // that file, and copies the page's PageID onto the link.
                    switchPageData.PageId = FileManager.Instance.GetPage(FileManager.Instance.GetFileById(_fileId), switchPageData.PageIndex).PageID;
                }
            }
		}
	}
}
