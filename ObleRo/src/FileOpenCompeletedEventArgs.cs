/*
 * Carries the outcome of opening one file: a success flag, the path and the data instance
 * produced. With no validation, a freshly constructed instance reports false, an empty path and a
 * null instance.
 */
using System;
using PriviZo.DataProvider.BaseData;

namespace ObleRo
{
    /// <summary>
    /// 打开文件的事件类
    /// </summary>
    public class FileOpenCompeletedEventArgs : EventArgs
    {
        //打开文件状态
        private bool result;
        //文件名
        private string filePath = string.Empty;
        //文件数据实例
        private BaseInstance fileInstance = null;

        /// <summary>
        /// 打开文件状态
        /// </summary>
        public bool Result
        {
            get { return result; }
            set { result = value; }
        }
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
            // Stays null unless assigned, and is independent of Result, so handlers cannot assume
            // it is present on success.
            get { return fileInstance; }
            set { fileInstance = value; }
        }
    }
}
