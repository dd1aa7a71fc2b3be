using System;
using System.Collections.Generic;

namespace PriviZo.Clipboard
{
    /// <summary>
    /// Carries a copy of the clipboard's items to the paste handlers.
    /// </summary>
    public class ClipboardPasteEventArgs : EventArgs
    {
        public List<object> ClipboardObjects;
    }
}
