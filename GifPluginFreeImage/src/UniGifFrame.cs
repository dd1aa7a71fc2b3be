using System;
using UnityEngine;

namespace GifPlugin.FreeImage
{
    /// <summary>
    /// Holds one decoded frame as the player reports it; the pixels sit in unmanaged memory this
    /// class does not own.
    /// </summary>
    public class UniGifFrame : IDisposable
    {
        /// <summary>
        ///     Index of this frame.
        /// </summary>
        public int Index;

        /// <summary>
        ///     Data of the frame.
        /// </summary>
        public IntPtr frameData;

        /// <summary>
        ///     Width size of each pixel in Bytes for this frame
        /// </summary>
        public int Pitch;

        /// <summary>
        ///     Height of this frame.
        /// </summary>
        public int Height;

        /// <summary>
        ///     Width of this frame.
        /// </summary>
        public int Width;

        /// <summary>
        ///     playing duration for this frame.
        /// </summary>
        public float Delay;

        public float LoadTime;

        public UniGifFrame()
        {
        }

        /// <summary>
        /// Dimensions arrive unsigned and are cast to int, and the delay is stored unchanged as a
        /// float.
        /// </summary>
        public UniGifFrame(int index, uint height, uint width, uint pitch, int delay, IntPtr dataPtr)
        {
            Index = index;
            Pitch = (int) pitch;
            Width = (int) width;
            Height = (int) height;
            Delay = delay;
            frameData = dataPtr;
        }

        /// <summary>
        /// Only drops the reference and marks the frame invalid with index -1; the pixel memory
        /// itself is not freed here.
        /// </summary>
        public void Release()
        {
            Index = -1;
            frameData = IntPtr.Zero;
        }

        public void Dispose()
        {
        }
    }
}
