using System.Collections.Generic;

namespace PriviZo.Clipboard
{
    /// <summary>
    /// Paths of the files copied in the system's file manager, one entry a file.
    /// </summary>
    public class ClipboardFileData : ClipboardData
    {
        public List<string> Content = new List<string>();
    }
}
