using System;
using PriviZo.DataProvider.BaseData;

namespace ObleRo
{
    /// <summary>
    /// 文件页开始加载的事件类
    /// </summary>
    public class PageLoadStartEventArgs : EventArgs
    {
        /// <summary>
        /// 文件数据实例
        /// </summary>
        public BaseInstance FileInstance { get; set; }

        /// <summary>
        /// 开始加载的页面编号，从0开始
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 文件的页数
        /// </summary>
        public int PageCount { get; set; }
    }
}
