/*
 * Runs slide playback as a process-wide singleton that sits between user navigation, registered
 * IPlayComponent plug-ins, FileManager's page state and TransitionEffectComponent's animation
 * callbacks. OnEnter subscribes to those events and tells each component which page is playing,
 * and OnExit removes the subscriptions and reports the last two played indices. A next/previous
 * request first lets each component consume it; if none does, SwitchPage picks the target page and
 * either starts a transition effect or switches at once. When an effect runs, the visible page is
 * swapped at the effect's midpoint and the page switch is committed when the effect completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PriviZo.UI;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.TransitionEffect;
using GalroRo;
using SylaTec;
using HeadFoot;

namespace ValsaRo
{
    /// <summary>
    /// 在播放状态下，播放控制需要做的处理
    /// </summary>
    class PlayControl
    {
        /// <summary>
        /// Created lazily with double-checked locking on the static locker field, so concurrent
        /// first reads still produce a single instance.
        /// </summary>
        private static PlayControl _instance = null;
        public static PlayControl Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new PlayControl();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 上一播放的页面
        /// </summary>
        private int previousPlayPageIndex = -1;
        /// <summary>
        /// 当前播放的页面
        /// </summary>
        private int currentPlayPageIndex = -1;
        /// <summary>
        /// 播放控制器集合
        /// </summary>
        private List<IPlayComponent> _controlComponents = new List<IPlayComponent>();

        /// <summary>
        /// Private so that Instance is the only way to obtain the object.
        /// </summary>
        private PlayControl()
        { }

        /// <summary>
        /// Must be paired with OnExit: each call adds another set of handlers, so two OnEnter calls
        /// without an OnExit would run every callback twice. Components must be registered before
        /// this call to receive OnEnterPlayState.
        /// </summary>
        public void OnEnter()
        {
            currentPlayPageIndex = FileManager.Instance.CurrentFile.CurrentPageIndex;
            TransitionEffectComponent.Instance.OnTransEffectPathStartListener += OnTransEffectPathStart;
            TransitionEffectComponent.Instance.OnTransitEfctCompletedListener += OnTransitEfctCompleted;
            TransitionEffectComponent.Instance.OnTransEffectMidListener += OnTransEffectMid;
            TransitionEffectComponent.Instance.OnTransitEffectStartListener += OnTransitEffectStart;
            TransitionEffectComponent.Instance.OnTransitEffectEndListener += OnTransitEffectEnd;
            FileManager.Instance.OnSwitchPageStart += OnSwithPageStart;
            FileManager.Instance.OnSwitchPage += OnSwitchPage;
            RefreshTime();
            // Components are notified in registration order with the page index that FileManager
            // reports as current.
            _controlComponents.ForEach(x =>
            {
                x.OnEnterPlayState(currentPlayPageIndex);
            });
        }

        /// <summary>
        /// Components get both the previous and the current played index; previousPlayPageIndex is
        /// still -1 if no switch happened since the instance was created.
        /// </summary>
        public void OnExit()
        {
            TransitionEffectComponent.Instance.OnTransEffectPathStartListener -= OnTransEffectPathStart;
            TransitionEffectComponent.Instance.OnTransitEfctCompletedListener -= OnTransitEfctCompleted;
            TransitionEffectComponent.Instance.OnTransEffectMidListener -= OnTransEffectMid;
            TransitionEffectComponent.Instance.OnTransitEffectStartListener -= OnTransitEffectStart;
            TransitionEffectComponent.Instance.OnTransitEffectEndListener -= OnTransitEffectEnd;
            FileManager.Instance.OnSwitchPageStart -= OnSwithPageStart;
            FileManager.Instance.OnSwitchPage -= OnSwitchPage;

            _controlComponents.ForEach(x =>
            {
                x.OnExitPlayState(previousPlayPageIndex, currentPlayPageIndex);
            });
        }

        /// <summary>
        /// 注册一个播放组件用于播放控制
        /// </summary>
        public void RegisterComponent(IPlayComponent componnet)
        {
            // Null is ignored, but the same instance can be added twice and would then get every
            // notification twice.
            if (componnet != null)
            {
                _controlComponents.Add(componnet);
            }
        }
        /// <summary>
        /// 反注册一个播放组件
        /// </summary>
        public void UnregisterComponent(IPlayComponent componnet)
        {
            // List.Remove drops only the first occurrence, so a component registered twice stays
            // registered once.
            if (_controlComponents.Contains(componnet))
            {
                _controlComponents.Remove(componnet);
            }
        }

        /// <summary>
        /// 清除所有注册信息
        /// </summary>
        public void ClearComponent()
        {
            _controlComponents.Clear();
        }

        /// <summary>
        /// 播放上一页
        /// </summary>
        public void SwitchLastPage()
        {
            // The first component that returns true consumes the request and later components are
            // not asked; in that case no page switch happens at all.
            bool _switch = true;
            for (int i = 0; i < _controlComponents.Count; i++)
            {
                if (_controlComponents[i].OnSwitchLastPage(currentPlayPageIndex))
                {
                    _switch = false;
                    break;
                }
            }
            // On page 0 a back request does nothing beyond asking the components.
            if (_switch && currentPlayPageIndex > 0)
            {
                PageInstance currentPage = FileManager.Instance.CurrentFile.CurrentPage;
                int currenPageIndex = currentPlayPageIndex;
                // With currentPlayPageIndex 3 the target is 2; the guard above already rules out
                // 0, so the clamp to 0 never applies here.
                int targetLevel = currenPageIndex <= 0 ? 0 : currenPageIndex - 1;
                SwitchPage(currentPage, currenPageIndex, targetLevel, true);
            }
        }

        /// <summary>
        /// 播放下一页
        /// </summary>
        public void SwitchNextPage()
        {
            // Same veto rule as SwitchLastPage: one component returning true stops both the loop
            // and the page change.
            bool _switch = true;
            for (int i = 0; i < _controlComponents.Count; i++)
            {
                if (_controlComponents[i].OnSwitchNextPage(currentPlayPageIndex))
                {
                    _switch = false;
                    break;
                }
            }
            if (_switch)
            {
                // On the last page a forward request ends playback instead of switching, e.g. with
                // PageCount 5 and index 4 onPlayOver is raised.
                if (currentPlayPageIndex + 1 == FileManager.Instance.CurrentFile.PageCount)
                {
                    onPlayOver?.Invoke ();
                }
                else
                {
                    PageInstance currentPage = FileManager.Instance.CurrentFile.CurrentPage;
                    int currenPageIndex = currentPlayPageIndex;
                    // Reached only when index + 1 < PageCount, so the result is index + 1; with
                    // PageCount 5 and index 2 the target is 3.
                    int targetLevel = currenPageIndex + 1 >= FileManager.Instance.CurrentFile.PageCount ? FileManager.Instance.CurrentFile.PageCount -1 : currenPageIndex + 1;
                    SwitchPage(currentPage, currenPageIndex, targetLevel);
                }
            }
        }

        /// <summary>
        /// 翻页
        /// </summary>
        private void SwitchPage(PageInstance resPage, int currentPageIndex, int targetIndex, bool bMoveBack = false)
        {
            // Does nothing if the target page cannot be found or equals the current one, so no
            // component events fire in those cases.
            PageInstance targetPageIns = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, targetIndex);
            if (targetPageIns != null)
            {
                if (currentPageIndex != targetIndex)
                {
                    // The indices are updated before any effect starts, so OnTransEffectMid and
                    // OnTransitEfctCompleted, which run later, already see the target as
                    // currentPlayPageIndex.
                    previousPlayPageIndex = currentPageIndex;
                    currentPlayPageIndex = targetIndex;
                    StartSwitchPage(previousPlayPageIndex, targetIndex);
                    SceneTrack startTrack = SceneTrackController.Instance.GetSceneTrackByPage(resPage);
                    SceneTrack endTrack = SceneTrackController.Instance.GetSceneTrackByPage(targetPageIns);

                    int effectType = 0;
                    // Moving back reuses the effect of the page being left, and moving forward
                    // uses the effect of the page being entered, so the same transition is used in
                    // both directions between two pages; bMoveBack is also passed to StartEffect.
                    if (bMoveBack)
                    {
                        effectType = resPage.pageData.EffectType;
                    }
                    else
                    {
                        effectType = targetPageIns.pageData.EffectType;
                    }
                    // Whether an effect runs at all depends on the chosen effectType above. A value
                    // of 0 means an instant switch.
                    if (startTrack != null && endTrack != null && effectType != 0)
                    {
                        // The effect manager comes from the Autofac container, and its effect
                        // camera takes the near and far clip planes of the starting page's camera
                        // point. If resolution yields null, no effect starts, so the page switch
                        // is never committed by a completion callback.
                        CustomTransitionManager effectMgr = Autofac.ResolutionExtensions.Resolve<CustomTransitionManager>(Autofac.DependencyInjection.Container);
                        if (effectMgr != null)
                        {
                            effectMgr.SetEffectCamClips(startTrack.CamPoint.ClippingPlaneNear, startTrack.CamPoint.ClippingPlaneFar);
                            effectMgr.StartEffect(effectType, resPage, targetPageIns, bMoveBack);
                        }
                    }
                    else
                    {
                        if (startTrack == null)
                        {
                            LogHelper.Log("## Uni Output ## cls:PlayControl func:SwitchNextPage info: start Track null !! ", LogHelper.LogType.Info); }
                        if (endTrack == null)
                        {
                            LogHelper.Log("## Uni Output ## cls:PlayControl func:SwitchNextPage info: endTrack Track null !! ", LogHelper.LogType.Info); }
                        // The instant path commits the page in FileManager and raises
                        // OnSwitchPageEnd immediately, the same steps that OnTransitEfctCompleted
                        // performs after an animated switch.
                        FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
                        EndSwitchPage(previousPlayPageIndex, currentPlayPageIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 开始翻页
        /// </summary>
        /// <param name="fromPageIndex">当前页索引</param>
        /// <param name="toPageIndex">下个页索引</param>
        private void StartSwitchPage(int fromPageIndex, int toPageIndex)
        {
            _controlComponents.ForEach(x =>
            {
                x.OnSwitchPageStart(fromPageIndex, toPageIndex);
            });
        }
        /// <summary>
        /// 翻页结束
        /// </summary>
        /// <param name="fromPageIndex">当前页索引</param>
        /// <param name="toPageIndex">下个页索引</param>
        private void EndSwitchPage(int fromPageIndex, int toPageIndex)
        {
            _controlComponents.ForEach(x =>
            {
                x.OnSwitchPageEnd(fromPageIndex, toPageIndex);
            });
        }
        /// <summary>
        /// 翻页切换成功回调
        /// </summary>
        private void OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            // Raised by FileManager once the current page has actually changed, so components get
            // the indices from the event rather than this class's own fields, and header/footer
            // times are refreshed for the new page.
            _controlComponents.ForEach(x =>
            {
                x.OnCurrentPageChange(e.LastIndex, e.CurrentIndex);
            });
            RefreshTime();
        }

        private void OnSwithPageStart(object sender, PageSwitchEventArgs e)
        {
        }

        #region transitioneffect
        /// <summary>
        /// 翻页动画效果路径变化回调
        /// </summary>
        /// <param name="camera">翻页路径</param>
        private void OnTransEffectPathStart(Camera camera)
        {
        }

        /// <summary>
        /// Finishes an animated switch: the deferred FileManager page change happens only here,
        /// followed by OnSwitchPageEnd.
        /// </summary>
        private void OnTransitEfctCompleted(float arg)
        {
            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
            EndSwitchPage(previousPlayPageIndex, currentPlayPageIndex);
        }

        /// <summary>
        /// At the midpoint of the effect, the page FileManager still holds as current is hidden and
        /// the target page, already stored in currentPlayPageIndex, is shown, because FileManager
        /// is not updated until the effect completes.
        /// </summary>
        private void OnTransEffectMid()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                if (FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    FileManager.Instance.CurrentFile.CurrentPage.SetActive(false);
                }
                PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
                if (page != null)
                {
                    page.SetActive(true);
                }
            }
        }

        private void OnTransitEffectStart()
        {
        }

        private void OnTransitEffectEnd()
        {
        }


        #endregion

        #region event

        /// <summary>
        /// Raised when a forward request arrives on the last page and no component consumed it.
        /// </summary>
        public System.Action onPlayOver;

        #endregion

        /// <summary>
        /// 刷新时间
        /// </summary>
        void RefreshTime()
        {
            // Calls ShowCurrentTime on every ItemHeadFoot on the current page and skips other
            // items and null slots. It runs on entering playback and after each page switch event.
            if (FileManager.Instance.CurrentFile != null)
            {
                if (FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    if (FileManager.Instance.CurrentFile.CurrentPage.ListItems != null)
                    {
                        for (int i = 0; i < FileManager.Instance.CurrentFile.CurrentPage.ListItems.Count; i++)
                        {
                            PriviZo.DataProvider.BaseData.BaseInstance item = FileManager.Instance.CurrentFile.CurrentPage.GetItem(i);
                            if (item != null)
                            {
                                if (item is ItemHeadFoot)
                                {
                                    (item as ItemHeadFoot).ShowCurrentTime();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static lock object used only by the Instance getter.
        /// </summary>
        static object locker = new object();
    }
}
