/*
 * Carries the outcome of loading one file to event handlers: a success flag, the path that was
 * loaded and the resulting data instance. Each property only stores and returns its field, with no
 * checks.
 */
using System;
using PriviZo.DataProvider.BaseData;

namespace ObleRo{
	/// <summary>
	/// 加载文件的事件类
	/// </summary>
	public class FileLoadCompeletedEventArgs:EventArgs
	{
		//文件加载状态
		private bool result;
		//文件名
		private string filePath = string.Empty;
		//文件数据实例
		private BaseInstance fileInstance = null;


        /// <summary>
        /// 文件加载状态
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
            // Nothing here ties this to Result, so it can still be null when Result is true.
            get { return fileInstance; }
            set { fileInstance = value; }
        }
    }
}
