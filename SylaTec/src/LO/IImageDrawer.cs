using System;

namespace SylaTec.LO
{
    /// <summary>
    /// Draws a fill picture and gives its PNG bytes to the callback.
    /// </summary>
    public interface IImageDrawer
    {
        void Draw(Action<byte[]> callback);
    }
}
