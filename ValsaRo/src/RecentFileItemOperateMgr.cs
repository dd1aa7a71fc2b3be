/*
 * Keeps at most one file-operation menu dialog for recent-file items and feeds it the operations
 * to show. Open opens the dialog only when none is cached and otherwise just replaces its data;
 * Close forgets the cached dialog and closes it through UIManager.
 */
using PriviZo.UI;
using System.Collections.Generic;
using UnityEngine;

namespace ValsaRo
{
    /// <summary>
    /// 最近文件项操作菜单
    /// </summary>
    class RecentFileItemOperateMgr
    {
        /// <summary>
        /// Lazily created singleton guarded by _locker with double-checked locking.
        /// </summary>
        private static RecentFileItemOperateMgr _inst = null;
        public static RecentFileItemOperateMgr Instance
        {
            get
            {
                if (_inst == null)
                {
                    lock (_locker)
                    {
                        if (_inst == null)
                        {
                            _inst = new RecentFileItemOperateMgr();

                        }
                    }
                }
                return _inst;
            }
        }

        private static readonly object _locker = new object();

        /// <summary>
        /// Cached dialog reference; null means Open must ask UIManager to open a new one.
        /// </summary>
        private DlgFileItemOperate _dlg = null;

        /// <summary>
        /// 打开菜单
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public DlgFileItemOperate Open(List<FileItemOperateData> operation)
        {
            if (_dlg == null)
            {
                _dlg = UIManager.Instance.Open<DlgFileItemOperate>();
            }
            // Data is set on every call, so a second Open while the menu is showing replaces its
            // operations.
            _dlg.SetData(operation);
            return _dlg;
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void Close()
        {
            // The reference is cleared before closing, so the next Open creates a fresh dialog.
            _dlg = null;
            UIManager.Instance.Close<DlgFileItemOperate>();
        }
    }
}
