/*
 * Batch of download requests plus a flag reporting whether the batch succeeded.
 */
using System.Collections.Generic;

namespace GarreLor
{
    public class DownloadListIDInfo
    {
        internal List<DownloadModel> ListID = new List<DownloadModel>();

        public bool isSuccess { get; set; }
    }
}
