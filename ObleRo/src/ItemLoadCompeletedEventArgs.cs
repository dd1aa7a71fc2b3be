/*
 * Delivers the items loaded for a page of a file, together with the file and page instances they
 * belong to. The list starts empty, so a handler gets an empty list rather than null unless the
 * raiser assigns null.
 */
using System;
using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
namespace ObleRo
{
    /// <summary>
    /// 加载对象的事件类
    /// </summary>
    public class ItemLoadCompeletedEventArgs : EventArgs
    {
        //子对象加载结果
        private List<BaseInstance> listItems = new List<BaseInstance>();
        //文件数据实例
        private BaseInstance fileInstance = null;
        //页数据实例
        private BaseInstance pageInstance = null;

        /// <summary>
        /// 子对象加载结果
        /// </summary>
        public List<BaseInstance> Items
        {
            get { return listItems; }
            // Replaces the list reference itself rather than copying elements, so the assigned
            // list is shared with whoever set it.
            set { listItems = value; }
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
        /// 页数据实例
        /// </summary>
        public BaseInstance PageInstance
        {
            get { return pageInstance; }
            set { pageInstance = value; }
        }
    }
}
