using Autofac;
using GalroRo;
using PriviZo.PPTPage;
using SylaTec;

namespace EltaTix
{
    // Play-mode hook for the pages' video and audio: the page left stops its media (audio that plays across
    // pages goes on), and leaving play mode resets the media of the page shown. It never claims or delays a
    // page switch.
    public class PlayMediaComponent : IPlayComponent
    {
        private static MediaPlayControl MediaControl
        {
            get { return DependencyInjection.Container.Resolve<MediaPlayControl>(); }
        }

        public void OnEnterPlayState(int curPageIndex)
        {
        }

        public void OnExitPlayState(int prevPageIndex, int curPageIndex)
        {
            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, curPageIndex);
            MediaControl.Reset(page);
        }

        public void OnFileSwitchStart()
        {
        }

        public bool CheckHasActionBeforeSwitchLastPage(int curPageIndex)
        {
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
        }

        public void OnCurrentPageChange(int fromPageIndex, int toPageIndex)
        {
            MediaControl.OnPlayStateSwitchPage(fromPageIndex, toPageIndex);
        }

        public void OnSwitchPageEnd(int fromPageIndex, int toPageIndex)
        {
        }
    }
}
