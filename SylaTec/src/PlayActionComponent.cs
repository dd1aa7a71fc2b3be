/*
 * Play-mode hook that forwards page and file switching events to the PlayActionControl singleton,
 * always for FileManager's current file. Entering play initializes actions for the current page.
 * Moving forward plays the next pending action and reports true when one existed, while moving
 * back or jumping rolls back the previous action state. On a page change, the old page's actions
 * are rolled back and the page is snapshotted before the new page's actions are initialized.
 */
using PriviZo;
using PriviZo.PPTPage;
using UnityEngine;
using GalroRo;
using SylaTec;

namespace SylaTec
{
    public class PlayActionComponent : IPlayComponent
    {
        public void OnEnterPlayState(int curPageIndex)
        {
            // The null-conditional passes a null page when there is no current file.
            PlayActionControl.Instance.EnterControl(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile?.CurrentPage);
        }

        public void OnExitPlayState(int prevPageIndex, int curPageIndex)
        {
            // Uses prevPageIndex, the page being left, and runs before ExitControl.
            PlayActionControl.Instance.SetItemActive(FileManager.Instance.CurrentFile, prevPageIndex);
            PlayActionControl.Instance.ExitControl();
        }

        public void OnFileSwitchStart()
        {
            PlayActionControl.Instance.RollbackActions();
        }

        public bool CheckHasActionBeforeSwitchLastPage(int curPageIndex)
        {
            // True when any rollback action is recorded; a null list counts as none.
            var actions = PlayActionControl.Instance.GetRollbaclActions();
            if (actions != null && actions.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 上一页
        /// </summary>
        public bool OnSwitchLastPage(int curPageIndex)
        {
            return PlayActionControl.Instance.RollBackPreActionState();
        }

        public bool CheckHasActionBeforeSwitchNextPage(int curPageIndex)
        {
            return PlayActionControl.Instance.HasUnPlayAction();
        }

        /// <summary>
        /// 下一页
        /// </summary>
        public bool OnSwitchNextPage(int curPageIndex)
        {
            // Returns false with no side effect when nothing is left to play.
            if (PlayActionControl.Instance.HasUnPlayAction())
            {
                PlayActionControl.Instance.PlayNextActionWithSwitchPage();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定跳转
        /// </summary>
        public bool OnSwitchToPage(int targetPageIndex)
        {
            // Ignores targetPageIndex; the jump only rolls back the previous action state and
            // returns its result.
            return PlayActionControl.Instance.RollBackPreActionState();//指定跳转到目标页，
        }

        public void OnSwitchPageImmediate(int curPageIndex)
        {
        }
        
        /// <summary>
        /// l1页开始，进入lX页 ，l1->lX, l1为playpage
        /// 也就是lX实例化开始，可用于实例化，并初始化相关的行为
        /// </summary>
        public void OnSwitchPageStart(int fromPageIndex, int toPageIndex)
        {
            // The target page is resolved by index within the current file through FileManager.
            var toPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, toPageIndex);
            
            PlayActionControl.Instance.InitActions(FileManager.Instance.CurrentFile, toPage);//此时lY的行为已经在实例化时执行，这里是不能执行的，不更新k页之外的任何页的状态
        }
        
        /// <summary>
        /// l1页开始，进入lX页 ，l1->lX, l1为playpage
        /// </summary>
        public void OnCurrentPageChange(int fromPageIndex, int toPageIndex)
        {
            //1.l（fromPageIndex）页播放状态重置（lX实例化开始，可用于实例化，并初始化相关的行为）
            var fromPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, fromPageIndex);
            // Rolls back the page being left, then the parameterless call rolls back whatever the
            // control still holds, all before the snapshot.
            PlayActionControl.Instance.RollbackActions(fromPage);
            PlayActionControl.Instance.RollbackActions();
            
            //2.解析快照
            if (fromPage != null)
            {
                // The snapshot is taken after rollback, so it captures the page in its reset
                // state; skipped when the index resolves to no page.
                SnapshotHelper.SnapshotPage(fromPage);
            }
            
            //3.再次初始化动画
            var toPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, toPageIndex);
            
             // Actions for the new page are initialized only after the old page has been reset and
             // snapshotted.
             PlayActionControl.Instance.InitActions(FileManager.Instance.CurrentFile, toPage);//此时lY的行为已经在实例化时执行
        }

        /// <summary>
        /// l1页结束 ，l1->lX, l1为playpage
        /// 也就是l1回退开始（清除自身状态，并回退行为），和实例化时都可以使用
        /// </summary>
        public void OnSwitchPageEnd(int fromPageIndex, int toPageIndex)
        {
            // Same rollback-then-snapshot order as OnCurrentPageChange, but only for the page
            // being left, and no other page is initialized.
            var page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, fromPageIndex);
            PlayActionControl.Instance.RollbackActions(page);
            //解析快照
            if (page != null)
            {
                SnapshotHelper.SnapshotPage(page);
            } 
        }
    }
}
