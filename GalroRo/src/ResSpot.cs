using System.Collections.Generic;
using PriviZo.PPTFile;
using PriviZo.PPTPage;

namespace GalroRo
{
    /// <summary>
    /// The file and page a resource copy was started from, so its callback inserts where the
    /// user asked even after a switch of file or page.
    /// </summary>
    public class ResSpot
    {
        public ResSpot(List<string> resFiles, FileInstance file, PageInstance page)
        {
            ResFiles = resFiles;
            File = file;
            Page = page;
        }

        public List<string> ResFiles { get; private set; }

        public FileInstance File { get; private set; }

        public PageInstance Page { get; private set; }
    }
}
