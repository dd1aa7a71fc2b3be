using System;

namespace EltaTix
{
    public class WindowStyleEventArgs : EventArgs
    {
        public WStyle Style { get; set; }
    }
}
