/*
 * Reports that one page of a file has finished loading, carrying a success flag, the file and page
 * instances, and the page's number. All values are stored as set; the defaults are false, null,
 * null and 0.
 */
using System;
using PriviZo.DataProvider.BaseData;


namespace ObleRo
{
    /// <summary>
    /// 文件页加载完成的事件类
    /// </summary>
    public class PageLoadCompeletedEventArgs : EventArgs
    {
        //页加载状态
        private bool result;
        //文件数据实例
        private BaseInstance fileInstance = null;
        //加载完成的页的数据实例
        private BaseInstance pageInstance = null;
        //加载的页面编号
        private int pageIndex = 0;

        /// <summary>
        /// 页加载状态
        /// </summary>
        public bool Result
        {
            get { return result; }
            set { result = value; }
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
        /// 加载完成的页的数据实例
        /// </summary>
        public BaseInstance PageInstance
        {
            get { return pageInstance; }
            set { pageInstance = value; }
        }
        /// <summary>
        /// 加载的页面编号
        /// </summary>
        public int PageIndex
        {
            // No range check is made, and the default is 0, so an index that was never set reads
            // the same as an explicit 0.
            get { return pageIndex; }
            set { pageIndex = value; }
        }
    }
}
