using System;
using System.Collections.Generic;
using PriviZo.PPTPage;

namespace EltaTix
{
    /// <summary>
    /// The pages a paste put into the current file.
    /// </summary>
    public class PagePasteEventArgs : EventArgs
    {
        public List<PageInstance> Pages { get; set; }
    }
}
