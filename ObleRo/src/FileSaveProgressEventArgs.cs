/*
 * Reports save progress for one file, pairing the path and data instance with a fractional
 * progress value and an untyped Tag. Like the completion arguments, every member is a bare field
 * behind a get/set pair with no validation.
 */
using System;
using PriviZo.DataProvider.BaseData;

namespace ObleRo
{
    /// <summary>
    /// 保存文件的进度事件类
    /// </summary>
    public class FileSaveProgressEventArgs : EventArgs
    {
        //文件名
        private string filePath = string.Empty;
        //文件数据实例
        private BaseInstance fileInstance = null;
        //进度
        private float progress = 0;
        //tag
        private object tag;

        /// <summary>
        /// 文件名
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        /// <summary>
        /// 文件数据实例
        /// </summary>
        public BaseInstance FileInstance
        {
            get { return fileInstance; }
            set { fileInstance = value; }
        }
        /// <summary>
        /// 当前进度，小数表示，1表示100%
        /// </summary>
        public float Progress
        {
            // Not clamped; 1 means finished, so a value of 0.25 means a quarter of the work is
            // done.
            get { return progress; }
            set { progress = value; }
        }
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

    }
}
