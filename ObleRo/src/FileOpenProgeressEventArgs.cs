/*
 * Reports how far the opening of one file has got, as a path plus a fractional progress value.
 */
using System;

namespace ObleRo
{
    /// <summary>
    /// 文件打开的进度事件类
    /// </summary>
    public class FileOpenProgeressEventArgs : EventArgs
    {
        //文件名
        private string filePath = string.Empty;
        //当前进度，小数表示，1表示100%
        private float progress = 0;

        /// <summary>
        /// 文件名
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        /// <summary>
        /// 当前进度，小数表示，1表示100%
        /// </summary>
        public float Progress
        {
            // Stored exactly as given with no clamping, so values below 0 or above 1 pass through;
            // 0.5 means half done.
            get { return progress; }
            set { progress = value; }
        }
    }
}
