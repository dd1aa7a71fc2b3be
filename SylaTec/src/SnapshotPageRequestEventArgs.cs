using System;
using PriviZo.PPTPage;

namespace SylaTec
{
    /// <summary>
    /// A request to capture a page's thumbnail: at once, after DelayTime seconds, or at the end of
    /// the frame.
    /// </summary>
    public class SnapshotPageRequestEventArgs : EventArgs
    {
        public PageInstance Page { get; set; }
        public float DelayTime { get; set; }
        public bool IsImmediately { get; set; }
    }
}
