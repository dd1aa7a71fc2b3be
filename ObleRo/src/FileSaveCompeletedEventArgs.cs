/*
 * Carries the outcome of saving a file: a success flag, the path, the data instance and a
 * caller-defined Tag. The accessors only store and return values, so the defaults are false, an
 * empty string and null for both object fields.
 */
using System;
using PriviZo.DataProvider.BaseData;

namespace ObleRo
{
    /// <summary>
    /// 保存文件的事件类
    /// </summary>
    public class FileSaveCompeletedEventArgs : EventArgs
    {
        //保存状态
        private bool result;
        //文件名
        private string filePath = string.Empty;
        //文件数据实例
        private BaseInstance fileInstance = null;
        /// <summary>
        /// Untyped payload that this class never reads; whatever the raiser puts here is handed
        /// back unchanged.
        /// </summary>
        private object tag;

        /// <summary>
        /// 保存状态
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
            get { return fileInstance; }
            set { fileInstance = value; }
        }
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
    }
}
