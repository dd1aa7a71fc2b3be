using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// Handles play-state and page events by calling brush methods on the shared
    /// MobileModel.Instance; every page-navigation hook returns false.
    /// </summary>
    public class BrushComponent : IPlayComponent
    {
        public void OnEnterPlayState(int curPageIndex)
        {
        }

        public void OnExitPlayState(int prevPageIndex, int curPageIndex)
        {
            // ClearBrush runs before CloseBrush on the same instance.
            MobileModel.Instance.ClearBrush();
            MobileModel.Instance.CloseBrush();
        }

        public void OnFileSwitchStart()
        {
            // A file switch only calls ClearBrush; CloseBrush is left to OnExitPlayState.
            MobileModel.Instance.ClearBrush();
        }

        public bool CheckHasActionBeforeSwitchLastPage(int curPageIndex)
        {
            // Returns false unconditionally, as do the switch hooks below.
            return false;
        }

        public bool OnSwitchLastPage(int curPageIndex)
        {
            return false;
        }

        public bool CheckHasActionBeforeSwitchNextPage(int curPageIndex)
        {
            return false;
        }

        public bool OnSwitchNextPage(int curPageIndex)
        {
            return false;
        }

        public bool OnSwitchToPage(int targetPageIndex)
        {
            return false;
        }

        public void OnSwitchPageImmediate(int curPageIndex)
        {
        }

        public void OnSwitchPageStart(int fromPageIndex, int toPageIndex)
        {
            // A page switch calls HideBrush rather than ClearBrush, and the page-change and
            // switch-end hooks do nothing.
            MobileModel.Instance.HideBrush();
        }

        public void OnCurrentPageChange(int fromPageIndex, int toPageIndex)
        {
        }

        public void OnSwitchPageEnd(int fromPageIndex, int toPageIndex)
        {
        }
    }
}
