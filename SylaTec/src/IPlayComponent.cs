/*
 * Callbacks a component receives around play mode: entering and leaving play, a file switch
 * starting, and the stages of a page change. The bool members check for or handle switching to the
 * last, next or a target page, returning a result to the caller.
 */
namespace SylaTec
{
    public interface IPlayComponent
    {
        void OnEnterPlayState(int curPageIndex);
        void OnExitPlayState(int prevPageIndex, int curPageIndex);
        void OnFileSwitchStart();
        bool CheckHasActionBeforeSwitchLastPage(int curPageIndex);
        bool OnSwitchLastPage(int curPageIndex);
        bool CheckHasActionBeforeSwitchNextPage(int curPageIndex);
        bool OnSwitchNextPage(int curPageIndex);
        bool OnSwitchToPage(int targetPageIndex);
        void OnSwitchPageImmediate(int curPageIndex);
        void OnSwitchPageStart(int fromPageIndex, int toPageIndex);
        void OnCurrentPageChange(int fromPageIndex, int toPageIndex);
        void OnSwitchPageEnd(int fromPageIndex, int toPageIndex);
    }
}
