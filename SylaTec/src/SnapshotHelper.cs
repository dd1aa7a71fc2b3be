using System;
using PriviZo.PPTPage;

namespace SylaTec
{
    /// <summary>
    /// Asks for page thumbnails. The page views that show the page decide whether to capture it
    /// (through SnapshotHandler), so a page nobody shows is not rendered.
    /// </summary>
    public class SnapshotHelper
    {
        public static event EventHandler<SnapshotPageRequestEventArgs> SnapshotPageRequest;

        public static void SnapshotPage(PageInstance page)
        {
            Request(page, 0f, false);
        }

        public static void SnapshotPageDelay(PageInstance page, float delayTime = 0.5f)
        {
            Request(page, delayTime, false);
        }

        public static void SnapshotPageImmediately(PageInstance page)
        {
            Request(page, 0f, true);
        }

        private static void Request(PageInstance page, float delayTime, bool isImmediately)
        {
            if (page != null)
            {
                SnapshotPageRequest?.Invoke(null, new SnapshotPageRequestEventArgs() { Page = page, DelayTime = delayTime, IsImmediately = isImmediately });
            }
        }
    }
}
