/*
 * Play-mode hook that lets a running page transition effect hold up page switches. Each switch
 * check and switch handler returns whether TransitionEffectComponent is still playing, so a
 * transition in progress answers true for previous, next and direct jumps. Immediate switches and
 * leaving play state stop a playing transition; the remaining hooks do nothing.
 */
using PriviZo;
using GalroRo;
using PriviZo.TransitionEffect;

namespace SylaTec
{
    public class PlayTransitionComponent : IPlayComponent
    {
        public void OnEnterPlayState(int curPageIndex)
        {
            
        }

        public void OnExitPlayState(int prevPageIndex, int curPageIndex)
        {
            if (TransitionEffectComponent.Instance.IsPlaying())
            {
                // Order: the file's current page is set to curPageIndex first, then the transition
                // is exited.
                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, curPageIndex);
                TransitionEffectComponent.Instance.Exit();
            }
        }

        public void OnFileSwitchStart()
        {

        }

        public bool CheckHasActionBeforeSwitchLastPage(int curPageIndex)
        {
            return TransitionEffectComponent.Instance.IsPlaying();
        }
        
        public bool OnSwitchLastPage(int curPageIndex)
        {
            return TransitionEffectComponent.Instance.IsPlaying();
        }

        public bool CheckHasActionBeforeSwitchNextPage(int curPageIndex)
        {
            return TransitionEffectComponent.Instance.IsPlaying();
        }
        
        public bool OnSwitchNextPage(int curPageIndex)
        {
            // Does not stop the transition; it only reports true while one is playing.
            return TransitionEffectComponent.Instance.IsPlaying();
        }

        public bool OnSwitchToPage(int targetPageIndex)
        {
            return TransitionEffectComponent.Instance.IsPlaying();
        }

        public void OnSwitchPageImmediate(int curPageIndex)
        {
            // Exits only when a transition is active, so with none playing this does nothing.
            if(TransitionEffectComponent.Instance.IsPlaying())
            {
                TransitionEffectComponent.Instance.Exit();
            }
        }

        public void OnSwitchPageStart(int fromPageIndex, int toPageIndex)
        {
            
        }

        public void OnCurrentPageChange(int fromPageIndex, int toPageIndex)
        {
            
        }
        
        public void OnSwitchPageEnd(int fromPageIndex, int toPageIndex)
        {
            
        }
    }

}
