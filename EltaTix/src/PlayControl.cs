/*
 * Drives the presentation's play mode. On entry it registers a fixed set of play components and
 * hooks transition-effect, file, page, mouse and keyboard events. It also swaps in a fresh undo
 * stack, so changes made while playing can be rolled back on exit. Page turns from clicks,
 * shortcut keys or direct calls first let each registered component consume the step, and only
 * then enter or leave a tail-page state or switch pages, with or without a transition effect.
 * Every switch is bracketed by StartSwitchPage and EndSwitchPage; when an effect runs, the end
 * half waits for the effect's completion callback, with currentPlayPageIndex and
 * previousPlayPageIndex carrying the pending target across that gap. Digit keys pressed under the
 * turn-to-page shortcut are buffered and turned into a page jump on Enter.
 */
using System.Collections.Generic;
using System;

using Autofac;
using UnityEngine;
using UnityEngine.UI;
using GalroRo;
using DeskToolsComponent;
using SylaTec;
using PriviZo.PPTSceneModule;
using PriviZo.UndoRedo;
using PriviZo.InputEvent;
using PriviZo.PPTFile;
using PriviZo.TransitionEffect;
using PriviZo.DataProvider.BaseData;
using PriviZo.Statistic;
using PriviZo.PPTPage;
using GestureFX;

namespace EltaTix
{
    /// <summary>
    /// 播放控制器
    /// </summary>
    public class PlayControl : StateControlBase
    {
        /// <summary>
        /// Lazily creates the single instance with double-checked locking: the outer null test
        /// skips the lock once the instance exists, and the inner test stops two threads that both
        /// passed the outer test from constructing twice.
        /// </summary>
        public static PlayControl Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new PlayControl();
                        }
                    }
                }

                return instance;
            }
        }

        #region DataMember
        /// <summary>
        /// Backing field for Instance; with the constructor private, this is the only way an
        /// instance is made.
        /// </summary>
        static PlayControl instance = null;
        /// <summary>
        /// Lock object taken only while the instance is first created.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Target page of the switch in progress or last done. EndSwitchPage and the transition
        /// callbacks read it to know which page to show, and RevortData commits it if an effect is
        /// still playing on exit. InitData resets it to -1.
        /// </summary>
        private int currentPlayPageIndex = -1;
        /// <summary>
        /// Page the last switch started from, passed with currentPlayPageIndex to the start and end
        /// notifications and to OnExitPlayState.
        /// </summary>
        private int previousPlayPageIndex = -1;        

        /// <summary>
        /// 是否在尾页
        /// </summary>
        bool isTailPage = false;
        /// <summary>
        /// True while the presentation sits past the last page. SwitchNextPage sets it on the last
        /// page; SwitchLastPage, ExitControl and completion of a file switch clear it. While set,
        /// the next backward step only leaves this state instead of turning the page.
        /// </summary>
        public bool IsTailPage
        {
            get
            {
                return isTailPage;
            }

            set
            {
                isTailPage = value;    
            }
        }

        //组件集合
        private List<IPlayComponent> _controlComponents = new List<IPlayComponent>();

        //是否已进入
        private bool _isEnter = false;

        //编辑状态下文件的Undo栈
        private PriviZo.UndoRedo.UndoRedoStack stackCurrentFile = null;

        //进入点
        private int _enterFrameCount = 0;

        #region Event
        /// <summary>
        /// Raised after SwitchNextPage enters the tail-page state; add and remove route handlers
        /// into the WeakEvent list below, whose Raise invokes them.
        /// </summary>
        public event EventHandler OnSwitchTailPage
        {
            add { onSwitchTailPage.Add(value); }
            remove { onSwitchTailPage.Remove(value); }
        }
        PRIRAVEXCommon.WeakEvent<EventHandler> onSwitchTailPage = new PRIRAVEXCommon.WeakEvent<EventHandler>();

        /// <summary>
        /// Raised when SwitchLastPage leaves the tail-page state, before the item-level leave event
        /// is dispatched.
        /// </summary>
        public event EventHandler SwitchLeaveTailPage
        {
            add { onSwitchLeaveTailPage.Add(value); }
            remove { onSwitchLeaveTailPage.Remove(value); }
        }
        PRIRAVEXCommon.WeakEvent<EventHandler> onSwitchLeaveTailPage = new PRIRAVEXCommon.WeakEvent<EventHandler>();

        /// <summary>
        /// Raised when a backward step that no component consumed is made on page 0, where there is
        /// no earlier page to switch to.
        /// </summary>
        public event EventHandler OnSwitchBeforeFirstPage
        {
            add { onSwitchBeforeFirstPage.Add(value); }
            remove { onSwitchBeforeFirstPage.Remove(value); }
        }
        PRIRAVEXCommon.WeakEvent<EventHandler> onSwitchBeforeFirstPage = new PRIRAVEXCommon.WeakEvent<EventHandler>();
        #endregion

        #endregion

        /// <summary>
        /// Private so that instances come only through Instance.
        /// </summary>
        private PlayControl()
        {

        }

        #region Interface

        /// <summary>
        /// Sets up play mode. The _isEnter flag makes a repeated call a no-op until ExitControl
        /// clears it, so components and listeners are not registered twice.
        /// </summary>
        public override void EnterControl()
        {
            if (_isEnter)
            {
                return;
            }
            base.EnterControl();
            _isEnter = true;

            // Components are called in registration order for every later callback, and each
            // page-turn check stops at the first one that consumes the step, so this order decides
            // which component acts first.
            RegisterComponent(new PlayTransitionComponent());
            RegisterComponent(new PlayActionComponent());
            RegisterComponent(new PlayMediaComponent());
            RegisterComponent(new BrushComponent());

            // These callbacks drive the second half of an effect-based page switch; each one added
            // here is removed in ExitControl.
            TransitionEffectComponent.Instance.OnTransEffectPathStartListener += OnTransEffectPathStart;
            TransitionEffectComponent.Instance.OnTransitEfctCompletedListener += OnTransitEfctCompleted;
            TransitionEffectComponent.Instance.OnTransEffectMidListener += OnTransEffectMid;
            TransitionEffectComponent.Instance.OnTransitEffectStartListener += OnTransitEffectStart;
            TransitionEffectComponent.Instance.OnTransitEffectEndListener += OnTransitEffectEnd;

            //进场事件
            DoEnterItemsEvent();
            // Components receive currentPlayPageIndex as it stands at this point, before InitData
            // resets it to -1.
            _controlComponents.ForEach(x => x.OnEnterPlayState(currentPlayPageIndex));

            // A left click advances like the next-page shortcut, subject to the filters in
            // OnMouseLeftClick.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MOUSE_CLICK, EMouseKey.LEFT_KEY, OnMouseLeftClick, false);

            FileManager.Instance.OnItemCreated += Instance_OnItemCreated;
            FileManager.Instance.OnFileSwitchStart += Instance_OnFileSwitchStart;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPageStart += Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;

            KeyboardInputControl.Instance.AddResponseKeyboardTarget(OnKeyboardEventListener);

            // Register here is paired with Release in ExitControl on the container-resolved
            // ItemMenuControl.
            Autofac.DependencyInjection.Container.Resolve<ItemMenuControl>().Register();

            // Runs after all listeners are attached; it captures the file's editing undo stack and
            // installs the play-mode stack that RevortData later unwinds.
            InitData();//放在最后
        }

        /// <summary>
        /// Tears down play mode in roughly the reverse of EnterControl. RevortData runs before the
        /// components get OnExitPlayState, so page and undo state are already restored when they
        /// are called. ClearComponent comes last, so that final notification still reaches every
        /// component.
        /// </summary>
        public override void ExitControl()
        {
            base.ExitControl();
            IsTailPage = false;

            _isEnter = false;

            TransitionEffectComponent.Instance.OnTransEffectPathStartListener -= OnTransEffectPathStart;
            TransitionEffectComponent.Instance.OnTransitEfctCompletedListener -= OnTransitEfctCompleted;
            TransitionEffectComponent.Instance.OnTransEffectMidListener -= OnTransEffectMid;
            TransitionEffectComponent.Instance.OnTransitEffectStartListener -= OnTransitEffectStart;
            TransitionEffectComponent.Instance.OnTransitEffectEndListener -= OnTransitEffectEnd;

            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;
            FileManager.Instance.OnFileSwitchStart -= Instance_OnFileSwitchStart;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPageStart -= Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
            
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MOUSE_CLICK, EMouseKey.LEFT_KEY, OnMouseLeftClick);

            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(OnKeyboardEventListener);
            Autofac.DependencyInjection.Container.Resolve<ItemMenuControl>().Release();
            
            // Asks ExternalExeModule to close its desktop tool on leaving play mode.
            DeskToolsComponent.MonoSingletonBase<ExternalExeModule>.Instance.CloseDesktopTool();
            RevortData();
            _controlComponents.ForEach(x => x.OnExitPlayState(previousPlayPageIndex, currentPlayPageIndex));
            //清除组件
            ClearComponent();
        }

        #endregion

        /// <summary>
        /// Resets per-session play data. The undo stack mapped to the current file is saved, and a
        /// new empty stack becomes current for that file, so every change recorded during play
        /// lands on a stack RevortData can fully unwind.
        /// </summary>
        void InitData()
        {
            currentPlayPageIndex = -1;
            previousPlayPageIndex = -1;
            // Unity frame number at which this session's data was initialised.
            _enterFrameCount = UnityEngine.Time.frameCount;

            //Undo，出入栈
            stackCurrentFile = UndoRedoManager.Instance.GetMappingObjectStack(FileManager.Instance.CurrentFile);
            PriviZo.UndoRedo.UndoRedoStack uStack = new PriviZo.UndoRedo.UndoRedoStack();
            UndoRedoManager.Instance.SetCurrentUndoRedoStack(FileManager.Instance.CurrentFile, uStack);

            RefreshTime();
        }

        /// <summary>
        /// Undoes play-mode side effects on the current file. It commits any in-flight transition,
        /// applies item activation for the page reached, undoes every entry on the play-mode stack,
        /// puts back the saved editing stack and clears the selection. Called on exit and at the
        /// start of a file switch.
        /// </summary>
        void RevortData()
        {
            //当播放过渡特效的时候是2份场景
            if (TransitionEffectComponent.Instance.IsPlaying())
            {
                // Commits the pending target page as the file's current page while the effect is
                // still running.
                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
            }
            // Applies PlayActionControl's item activation for the file at currentPlayPageIndex.
            PlayActionControl.Instance.SetItemActive(FileManager.Instance.CurrentFile, currentPlayPageIndex);

            //undo
            int undoCount = UndoRedoManager.Instance.GetUndoCount();
            // The count is read once before the loop, so exactly that many undos run; for example,
            // 3 recorded changes give 3 Undo calls, emptying the play stack before the saved stack
            // is restored.
            for (int i = 0; i < undoCount; i++)
            {
                UndoRedoManager.Instance.Undo();
            }
            //回到入的栈
            UndoRedoManager.Instance.SetCurrentUndoRedoStack(FileManager.Instance.CurrentFile, stackCurrentFile);
            //清除对象选中
            Autofac.DependencyInjection.Container.Resolve<ItemSelection>().Select(null);
        }
        /// <summary>
        /// Reverts play changes on the outgoing file before the switch, so its editing undo stack
        /// is back in place; InitData rebuilds play state when the switch completes.
        /// </summary>
        private void Instance_OnFileSwitchStart(object sender, FileSwitchEventArgs e)
        {
            RevortData();
            _controlComponents.ForEach(x => x.OnFileSwitchStart());
        }
        /// <summary>
        /// Pairs with Instance_OnFileSwitchStart: clears the tail-page state and starts a fresh
        /// play session, with a new undo stack and indices at -1, for the file now current.
        /// Components stay registered.
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            IsTailPage = false;
            InitData();
        }
        /// <summary>
        /// Before FileManager leaves a page, the actions played on the page at e.LastIndex are
        /// rolled back at once, a parameterless rollback follows, and a snapshot of that page is
        /// taken if it exists.
        /// </summary>
        private void Instance_OnSwitchPageStart(object sender, PageSwitchEventArgs e)
        {
            PageInstance index = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, e.LastIndex);
            PlayActionControl.Instance.RollbackActions(index);//页面切换的时候一次性完成action
            PlayActionControl.Instance.RollbackActions();

            //snapshot
            if (index != null)
                SnapshotHelper.SnapshotPageImmediately(index);//快照
        }
        /// <summary>
        /// After a page switch, forwards the old and new indices to each component and refreshes
        /// the header/footer clocks on the new page.
        /// </summary>
        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            _controlComponents.ForEach(x => x.OnCurrentPageChange(e.LastIndex, e.CurrentIndex));

            RefreshTime();
        }

        /// <summary>
        /// Item创建事件
        /// </summary>
        private void Instance_OnItemCreated(object sender, ItemCreatedEventArgs e)
        {
            // Acts only when the event carries items and a file is open. Each created item's Root
            // receives ICreatedHandler through one pooled EventDataBase, which is returned to the
            // pool after the loop.
            if (e.Items != null && FileManager.Instance.CurrentFile != null)
            {
                EventDataBase eventData = SinglePool<SylaTec.EventDataBase>.Get();
                for (int i = 0; i < e.Items.Count; i++)
                {
                    ExecuteEvents.Execute<ICreatedHandler>(e.Items[i].Root, eventData, PlayStateEvents.createdHandler);
                }
                SinglePool<SylaTec.EventDataBase>.Release(eventData);
            }
        }
        /// <summary>
        /// add the PlayState Component
        /// </summary>
        /// <param name="componnet"></param>
        void RegisterComponent(IPlayComponent componnet)
        {
            // Null components are ignored. Duplicates are not checked, so registering the same
            // object twice makes it receive every callback twice.
            if (componnet != null)
            {
                _controlComponents.Add(componnet);
            }
        }
        /// <summary>
        /// remove the playState Component
        /// </summary>
        /// <param name="componnet"></param>
        public void UnregisterComponent(IPlayComponent componnet)
        {
            // Removes the component if present; otherwise nothing changes.
            if (_controlComponents.Contains(componnet))
            {
                _controlComponents.Remove(componnet);
            }
        }
        /// <summary>
        /// Drops all components; EnterControl registers new instances next time.
        /// </summary>
        void ClearComponent()
        {
            _controlComponents.Clear();
        }

        //click control
        #region Play State control

        /// <summary>
        /// 切换前页最后动画
        /// </summary>
        public bool CheckHasActionBeforeSwitchLastPage()
        {
            // Answers whether a backward step would do something other than switch pages. It is
            // true in the tail-page state, since that step only leaves it; otherwise it is true if
            // any component reports pending actions for the current page index, and the loop stops
            // at the first yes.
            bool bhasAction = false;
            if (IsTailPage)
            {
                bhasAction = true;
            }
            else
            {
                for (int i = 0; i < _controlComponents.Count; i++)
                {
                    if (_controlComponents[i].CheckHasActionBeforeSwitchLastPage(FileManager.Instance.CurrentFile.CurrentPageIndex))
                    {
                        bhasAction = true;
                        break;
                    }
                }
            }

            return bhasAction;
        }
        /// <summary>
        /// 切换前页
        /// </summary>
        public void SwitchLastPage()
        {
            // Ignored unless the state machine is in PlayMode.
            if (PPTStateManager.Instance.CurState == FSMStateEnum.PlayMode)
            {
                bool isCanSwitch = true;
                // Leaving the tail-page state consumes the whole step: no component runs and no
                // page switch happens. The public event fires before the item-level leave event.
                if (IsTailPage)
                {
                    IsTailPage = false;
                    isCanSwitch = false;
                    onSwitchLeaveTailPage.Raise(this, EventArgs.Empty);
                    DoLeaveTailPageEvent();
                }

                if (isCanSwitch)
                {
                    // Each component may consume the step for the current page; the first that
                    // returns true stops the loop, and the page stays.
                    for (int i = 0; i < _controlComponents.Count; i++)
                    {
                        if (_controlComponents[i].OnSwitchLastPage(FileManager.Instance.CurrentFile.CurrentPageIndex))
                        {
                            isCanSwitch = false;
                            break;
                        }
                    }

                    if (isCanSwitch)
                    {
                        if (FileManager.Instance.CurrentFile.CurrentPage != null)
                        {
                            PageInstance currentPage = FileManager.Instance.CurrentFile.CurrentPage;
                            int nCurrentPageIndex = FileManager.Instance.CurrentFile.CurrentPageIndex;
                            // Clamped at 0: from index 3 the target is 2, and at index 0 it stays
                            // 0.
                            int nToPageIndex = nCurrentPageIndex <= 0 ? 0 : nCurrentPageIndex - 1;
                            // On page 0 there is nowhere to go, so the before-first-page event is
                            // raised instead of a switch.
                            if (nCurrentPageIndex != 0)
                            {
                                // The true flag marks a backward move, which makes SwitchPage take
                                // the effect from the page being left.
                                SwitchPage(currentPage, nCurrentPageIndex, nToPageIndex, true);
                            }
                            else
                            {
                                onSwitchBeforeFirstPage.Raise(this, EventArgs.Empty);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 切换后页动画
        /// </summary>
        public bool CheckHasActionBeforeSwitchNextPage()
        {
            // True when a forward step would not simply move to the next page. Either a component
            // reports pending actions, or the current page is the last one, in which case the step
            // enters the tail-page state. For example, with 5 pages at index 4 it is true even if
            // no component has actions.
            bool bhasAction = false;
            for (int i = 0; i < _controlComponents.Count; i++)
            {
                if (_controlComponents[i].CheckHasActionBeforeSwitchNextPage(FileManager.Instance.CurrentFile.CurrentPageIndex))
                {
                    bhasAction = true;
                    break;
                }
            }
            if(!bhasAction)
            {
                if (FileManager.Instance.CurrentFile.CurrentPageIndex == FileManager.Instance.CurrentFile.PageCount - 1)
                {
                    bhasAction = true;
                }
            }
            return bhasAction;
        }
        /// <summary>
        /// 切换后页
        /// </summary>
        public void SwitchNextPage()
        {
            // Checks run in order: components first, then the last-page test, then an actual
            // switch. Each stage runs only if the one before did not consume the step.
            if (PPTStateManager.Instance.CurState == FSMStateEnum.PlayMode)
            {
                bool isCanSwitch = true;
                for (int i = 0; i < _controlComponents.Count; i++)
                {
                    if (_controlComponents[i].OnSwitchNextPage(FileManager.Instance.CurrentFile.CurrentPageIndex))
                    {
                        isCanSwitch = false;
                        break;
                    }
                }

                if (isCanSwitch)
                {
                    // On the last page, for example index 4 of 5 pages, the step enters the
                    // tail-page state: item handlers run first, then the public event, and no
                    // switch occurs.
                    if (FileManager.Instance.CurrentFile.CurrentPageIndex == FileManager.Instance.CurrentFile.PageCount - 1)
                    {
                        IsTailPage = true;
                        DoSwitchTailPageEvent();
                        onSwitchTailPage.Raise(this, EventArgs.Empty);
                        isCanSwitch = false;
                    }
                }

                if (isCanSwitch)
                {
                    if (FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        PageInstance currentPage = FileManager.Instance.CurrentFile.CurrentPage;
                        int nCurrentPageIndex = FileManager.Instance.CurrentFile.CurrentPageIndex;
                        // Clamped to the last index. Because the last-page case was handled above,
                        // this normally yields current + 1, for example 2 to 3.
                        int nToPageIndex = nCurrentPageIndex + 1 >= FileManager.Instance.CurrentFile.PageCount ? FileManager.Instance.CurrentFile.PageCount - 1 : nCurrentPageIndex + 1;
                        SwitchPage(currentPage, nCurrentPageIndex, nToPageIndex);
                    }
                }
            }
        }
        /// <summary>
        /// Starts a switch from currentPageIndex to targetIndex, and does nothing if the target
        /// page is missing or equals the current index. The play indices are stored and
        /// StartSwitchPage runs first. If both pages have a scene track and the chosen effect type
        /// is non-zero, an effect starts and EndSwitchPage is left to OnTransitEfctCompleted;
        /// otherwise the page switches at once and EndSwitchPage runs here.
        /// </summary>
        void SwitchPage(PageInstance resPage, int currentPageIndex, int targetIndex, bool bMoveBack = false)
        {
            PageInstance targetPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, targetIndex);
            if (targetPage != null)
            {
                if (currentPageIndex != targetIndex)
                {
                    previousPlayPageIndex = currentPageIndex;
                    currentPlayPageIndex = targetIndex;
                    //组件执行
                    StartSwitchPage(previousPlayPageIndex, targetIndex);
                    SceneTrack sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(resPage);
                    SceneTrack sceneTrack1 = SceneTrackController.Instance.GetSceneTrackByPage(targetPage);

                    // Moving back plays the effect set on the page being left, and moving forward
                    // plays the effect set on the page being entered. Going from page 2 back to 1
                    // therefore plays page 2's effect, the same one seen going from 1 to 2.
                    int effcttype = bMoveBack ? resPage.pageData.EffectType : targetPage.pageData.EffectType;

                    if (sceneTrack != null && sceneTrack1 != null && effcttype != 0)
                    {
                        //启动相应特效
                        CustomTransitionManager effectmanger = Autofac.DependencyInjection.Container.Resolve<CustomTransitionManager>();
                        if (effectmanger != null)
                        {
                            // The effect camera takes its near and far clipping planes from the
                            // source page's scene camera point.
                            effectmanger.SetEffectCamClips(sceneTrack.CamPoint.ClippingPlaneNear, sceneTrack.CamPoint.ClippingPlaneFar);
                            effectmanger.StartEffect(effcttype, resPage, targetPage, bMoveBack);
                        }
                    }
                    else
                    {
                        // Missing tracks are only logged, and the switch still happens directly
                        // below. Effect type 0 takes the same direct path without logging.
                        if (sceneTrack == null)
                        {
                            LogHelper.Log("## Uni Output ## cls:PlayControl " +
                            "func:SwitchNextPage " + "info: start Track null !! ");
                        }
                        if (sceneTrack1 == null)
                        {
                            LogHelper.Log("## Uni Output ## cls:PlayControl " +
                            "func:SwitchNextPage " + "info: endTrack Track null !! ");
                        }
                        //否则直接切换页面
                        FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
                        EndSwitchPage(previousPlayPageIndex, currentPlayPageIndex);
                    }
                }
            }
        }

        /// <summary>
        /// 跳转到指定页，播放过渡
        /// </summary>
        public void SwitchPage(int targetIndex)
        {
            // Jumps to any page with a transition; components get OnSwitchToPage first, and any of
            // them can stop the jump. Unlike the step methods, the effect type always comes from
            // the page being left, with bMoveBack false. Whenever both scene tracks exist, the
            // effect manager is called whatever that type's value is.
            if (PPTStateManager.Instance.CurState == FSMStateEnum.PlayMode)
            {
                bool isCanSwitch = true;
                for (int i = 0; i < _controlComponents.Count; i++)
                {
                    if (_controlComponents[i].OnSwitchToPage(targetIndex))
                    {
                        isCanSwitch = false;
                        break;
                    }
                }

                // A null file or current page simply skips the switch.
                if (isCanSwitch && FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    PageInstance currentPage = FileManager.Instance.CurrentFile.CurrentPage;
                    int nCurrentPageIndex = FileManager.Instance.CurrentFile.CurrentPageIndex;
                    PageInstance targetPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, targetIndex);

                    if (targetPage != null)
                    {
                        if (nCurrentPageIndex != targetIndex)
                        {
                            // Indices are stored before StartSwitchPage so that the later
                            // transition callbacks switch to this target.
                            currentPlayPageIndex = targetIndex;
                            previousPlayPageIndex = nCurrentPageIndex;
                            //组件执行
                            StartSwitchPage(previousPlayPageIndex, targetIndex);

                            SceneTrack sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(currentPage);
                            SceneTrack sceneTrack1 = SceneTrackController.Instance.GetSceneTrackByPage(targetPage);

                            if (sceneTrack != null && sceneTrack1 != null)
                            {
                                //启动相应特效
                                CustomTransitionManager effectmanger = Autofac.DependencyInjection.Container.Resolve<CustomTransitionManager>();
                                if (effectmanger != null)
                                {
                                    effectmanger.SetEffectCamClips(sceneTrack.CamPoint.ClippingPlaneNear, sceneTrack.CamPoint.ClippingPlaneFar);
                                    effectmanger.StartEffect(currentPage.pageData.EffectType, currentPage, targetPage, false);
                                }
                            }
                            else
                            {
                                //否则直接切换页面
                                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
                                EndSwitchPage(previousPlayPageIndex, currentPlayPageIndex);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 立刻跳转到指定的页
        /// </summary>
        public bool SwitchPageImmediate(int targetIndex)
        {
            bool bsuccess = false;
            if (PPTStateManager.Instance.CurState == FSMStateEnum.PlayMode)
            {
                // Every component is told of an immediate switch from the current index before any
                // check. This happens even when the target is invalid or equals the current page.
                _controlComponents.ForEach(x => x.OnSwitchPageImmediate(FileManager.Instance.CurrentFile.CurrentPageIndex));
                if (FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    int nCurrentPageIndex = FileManager.Instance.CurrentFile.CurrentPageIndex;
                    PageInstance targetPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, targetIndex);
                    if (targetPage != null)
                    {
                        // No effect is played: the page is switched, and both start and end
                        // notifications run within this call.
                        if (nCurrentPageIndex != targetIndex)
                        {
                            currentPlayPageIndex = targetIndex;
                            previousPlayPageIndex = nCurrentPageIndex;

                            //组件执行
                            StartSwitchPage(previousPlayPageIndex, targetIndex);

                            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
                            bsuccess = true;
                            EndSwitchPage(previousPlayPageIndex, currentPlayPageIndex);
                        }
                    }
                }
            }

            // True only when the page actually changed. It is false outside PlayMode, with no
            // current page, with an unknown target, or with a target equal to the current index.
            return bsuccess;
        }

        #region TransitionEvent
        private void OnTransEffectPathStart(Camera camera)
        {

        }
        /// <summary>
        /// Completes an effect-based switch begun in SwitchPage: commits currentPlayPageIndex as
        /// the file's current page and runs the end notifications with the stored indices.
        /// </summary>
        private void OnTransitEfctCompleted(float arg)
        {
            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);
            EndSwitchPage(previousPlayPageIndex, currentPlayPageIndex);
        }
        /// <summary>
        /// At the effect's midpoint the visible page is swapped. The file's current page, not yet
        /// switched at this point, is hidden, and the page at currentPlayPageIndex is shown.
        /// </summary>
        private void OnTransEffectMid()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                //当前页状态修改
                if (FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    FileManager.Instance.CurrentFile.CurrentPage.SetActive(false);
                }
                PageInstance targetPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, currentPlayPageIndex);

                if (targetPage != null)
                {
                    //目标页状态修改
                    targetPage.SetActive(true);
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

        /// <summary>
        /// Makes each header/footer item on the current page show the current time; other item
        /// types and null slots are skipped. Called on session init and after each page switch.
        /// </summary>
        void RefreshTime()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                if (FileManager.Instance.CurrentFile.CurrentPage.ListItems != null)
                {

                    for(int i=0; i < FileManager.Instance.CurrentFile.CurrentPage.ListItems.Count; ++i)
                    {
                        BaseInstance tar = FileManager.Instance.CurrentFile.CurrentPage.GetItem(i);
                        if (tar != null)
                        {
                            if (tar is HeadFoot.ItemHeadFoot)
                            {
                                (tar as HeadFoot.ItemHeadFoot).ShowCurrentTime();                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the page on a left click. Clicks on objects in the UI, PPTItem or Selectable
        /// layers never turn the page, and while the touch effect is enabled no click does. A click
        /// that passes advances exactly like the next-page shortcut and is counted under the same
        /// statistic.
        /// </summary>
        void OnMouseLeftClick(PriviZo.InputEvent.MouseManager.ResonseInfo eventinfo)
        {
            //播放过程中，点击UI或交互物体时不进行翻页
            bool canSwitch = true;
            if(eventinfo.objTarget != null && (eventinfo.objTarget.layer == SylaTec.LayerId.UI
                || eventinfo.objTarget.layer == SylaTec.LayerId.PPTItem || eventinfo.objTarget.layer == SylaTec.LayerId.Selectable))
            {
                canSwitch = false;
            }
            else if (TouchEffectManager.Instance.GetEnable())
            {
                canSwitch = false;
            }
            if (canSwitch)
            {
                SwitchNextPage();
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Next_PageOrAnimation]);
            }
        }

        /// <summary>
        /// Dispatches shortcuts. The tests run in this order and only the first match acts, so
        /// ending the show takes priority over the page keys.
        /// </summary>
        void OnKeyboardEventListener(PriviZo.InputEvent.KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo != null)
            {
                if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.EndShow, eventinfo))
                {
                    PPTStateManager.Instance.Transite(FSMStateEnum.Editor);
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_Exit]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.NextPage, eventinfo))
                {
                    SwitchNextPage();
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Next_PageOrAnimation]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.PrevPage, eventinfo))
                {
                    SwitchLastPage();
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Prev_PageOrAnimation]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.TurnToPage, eventinfo))
                {
                    // The helper returns -2 while it collects digits or ignores the key, -1 when
                    // Enter comes with no digits, and otherwise a zero-based page index.
                    int pageIndex = ShortcutTurnToPage(eventinfo);                    

                    // Nothing is counted here, since the key was only buffered or ignored.
                    if (pageIndex == -2)//not target page and not collect page number 
                    {
                        return;
                    }
                    else if (pageIndex == -1)//not turn to page,but to next page or animation
                    {
                        SwitchNextPage();//to next page                    
                        StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Next_PageOrAnimation]);
                    }
                    else
                        SwitchPage(pageIndex);//jump to page 

                    // Counted for every turn-to-page result that is not -2, including the -1
                    // next-page case, which is thus recorded under both statistics.
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_TurnToPage]);
                }
                else if (!eventinfo.isKeyUp && !ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.TurnToPage, eventinfo))
                {
                    // Any other key press, but not a key release, discards a partly typed page
                    // number, so digits accumulate only across consecutive turn-to-page presses.
                    if (eventinfo.keys.Count > 0)
                    {
                        pageNumber.Clear();
                    }
                }
            }
        }

        //输入的页码
        List<int> pageNumber = new List<int>();
        /// <summary>
        /// Collects typed digits into pageNumber and turns them into a page index on Enter. With an
        /// empty buffer, Enter returns -1, while a digit is stored and -2 returned. With digits
        /// buffered and the previous shortcut also turn-to-page, Enter converts them and any other
        /// key adds its digit. If digits are buffered but the previous shortcut differed, nothing
        /// changes and -2 is returned.
        /// </summary>
        public int ShortcutTurnToPage(PriviZo.InputEvent.KeyboardManager.ResonseInfo eventinfo)
        {
            int jumpNumber = -2;
            if (pageNumber.Count == 0)
            {
                if (eventinfo != null && eventinfo.keys?.Count > 0)
                {
                    if (eventinfo.keys.Contains(KeyCode.Return) || eventinfo.keys.Contains(KeyCode.KeypadEnter))//cancle turn to page and to next page or animation
                    {
                        jumpNumber = -1;
                        pageNumber.Clear();
                    }
                    else
                    {
                        //collect turn to page number
                        RecordInputNumber(ref pageNumber, eventinfo.keys[0]);
                    }
                }
            }
            else if (ShortcutKeysManager.Instance.LastFunction == ShortcutKeysManager.ShortcutKeysFunctionName.TurnToPage)
            {
                if (eventinfo != null && eventinfo.keys?.Count > 0)
                {
                    if (eventinfo.keys.Contains(KeyCode.Return) || eventinfo.keys.Contains(KeyCode.KeypadEnter))//jump page
                    {
                        jumpNumber = 0;
                        for (int i = 0; i < pageNumber.Count; i++)
                        {
                            // Digits are stored most significant first, so [1, 2] gives 1*10 + 2*1
                            // = 12; Mathf.Pow returns a float, which is cast back to int for each
                            // digit.
                            jumpNumber += (int)(pageNumber[i] * Mathf.Pow(10, (pageNumber.Count - i - 1)));
                        }
                        
                        // The 1-based number is clamped to [1, PageCount] and then made 0-based:
                        // with 10 pages, 12 becomes 10 and then 9, and 0 becomes 1 and then 0. If
                        // no file is open, the lifted comparison is false and only the lower clamp
                        // applies.
                        if (jumpNumber > GalroRo.FileManager.Instance.CurrentFile?.PageCount)
                        {
                            jumpNumber = GalroRo.FileManager.Instance.CurrentFile.PageCount;
                        }
                        if (jumpNumber < 1)
                        {
                            jumpNumber = 1;
                        }
                        jumpNumber--;
                        pageNumber.Clear();
                    }
                    else
                    {
                        //collect turn to page number
                        RecordInputNumber(ref pageNumber, eventinfo.keys[0]);
                    }                    
                }
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_TurnToPage]);
            }

            string inputPageNumber = null;
            for (int i = 0; i < pageNumber.Count; i++)
            {
                inputPageNumber += pageNumber[i];
            }

            return jumpNumber;
        }

        //record the number of turn to page
        private void RecordInputNumber(ref List<int> numbers, KeyCode key)
        {
            // Maps both top-row and keypad digit keys to their values. Only keys[0] of the event
            // is passed in, and any other key leaves the buffer unchanged.
            switch (key)
            {
                case KeyCode.Alpha0:
                    numbers.Add(0);
                    break;
                case KeyCode.Alpha1:
                    numbers.Add(1);
                    break;
                case KeyCode.Alpha2:
                    numbers.Add(2);
                    break;
                case KeyCode.Alpha3:
                    numbers.Add(3);
                    break;
                case KeyCode.Alpha4:
                    numbers.Add(4);
                    break;
                case KeyCode.Alpha5:
                    numbers.Add(5);
                    break;
                case KeyCode.Alpha6:
                    numbers.Add(6);
                    break;
                case KeyCode.Alpha7:
                    numbers.Add(7);
                    break;
                case KeyCode.Alpha8:
                    numbers.Add(8);
                    break;
                case KeyCode.Alpha9:
                    numbers.Add(9);
                    break;
                case KeyCode.Keypad0:
                    numbers.Add(0);
                    break;
                case KeyCode.Keypad1:
                    numbers.Add(1);
                    break;
                case KeyCode.Keypad2:
                    numbers.Add(2);
                    break;
                case KeyCode.Keypad3:
                    numbers.Add(3);
                    break;
                case KeyCode.Keypad4:
                    numbers.Add(4);
                    break;
                case KeyCode.Keypad5:
                    numbers.Add(5);
                    break;
                case KeyCode.Keypad6:
                    numbers.Add(6);
                    break;
                case KeyCode.Keypad7:
                    numbers.Add(7);
                    break;
                case KeyCode.Keypad8:
                    numbers.Add(8);
                    break;
                case KeyCode.Keypad9:
                    numbers.Add(9);
                    break;
                default:
                    break;
            }
        }
        #region Event Coordinatioin
        /// <summary>
        /// Start half of every switch: components first, then item handlers on the source and
        /// target pages.
        /// </summary>
        void StartSwitchPage(int fromPageIndex, int toPageIndex)
        {
            _controlComponents.ForEach(x => x.OnSwitchPageStart(fromPageIndex, toPageIndex));
            DoStartSwitchPageEvent(fromPageIndex, toPageIndex);
        }

        /// <summary>
        /// End half of every switch; it runs at once for direct switches, or from
        /// OnTransitEfctCompleted after an effect.
        /// </summary>
        void EndSwitchPage(int fromPageIndex, int toPageIndex)
        {
            _controlComponents.ForEach(x => x.OnSwitchPageEnd(fromPageIndex, toPageIndex));
            DoEndSwitchPageEvent(fromPageIndex, toPageIndex);
        }
        #endregion
        #endregion

        #region Event Dispatch
        /// <summary>
        /// Sends the enter-play-state event to the items of the page current at entry, using a
        /// pooled EventDataBase.
        /// </summary>
        void DoEnterItemsEvent()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                EventDataBase eventData = SinglePool<SylaTec.EventDataBase>.Get();
                DoEvent<EventDataBase, IEnterPlayStateHandler>(FileManager.Instance.CurrentFile.CurrentPage, eventData, PlayStateEvents.enterPlayStateHandler);
                SinglePool<SylaTec.EventDataBase>.Release(eventData);
            }
        }
        /// <summary>
        /// One pooled SwitchPageData carries both indices, first to the items of the source page
        /// and then to those of the target page. It goes back to the pool afterwards, so handlers
        /// must not keep it beyond the call.
        /// </summary>
        void DoStartSwitchPageEvent(int fromPageIndex, int toPageIndex)
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                SwitchPageData swithPageData = SinglePool<SylaTec.SwitchPageData>.Get();
                swithPageData.switchFromPage = fromPageIndex;
                swithPageData.switchToPage = toPageIndex;
                DoEvent<SwitchPageData, IStartSwitchPageHandler>(FileManager.Instance.CurrentFile.GetPage(fromPageIndex), swithPageData, PlayStateEvents.startSwitchPageItemHandler);
                DoEvent<SwitchPageData, IStartSwitchPageHandler>(FileManager.Instance.CurrentFile.GetPage(toPageIndex), swithPageData, PlayStateEvents.startSwitchPageItemHandler);
                SinglePool<SylaTec.SwitchPageData>.Release(swithPageData);
            }
        }
        /// <summary>
        /// Tail-page entry and leave events go only to the items of the current page, since no page
        /// switch takes place.
        /// </summary>
        void DoSwitchTailPageEvent()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                EventDataBase eventData = SinglePool<SylaTec.EventDataBase>.Get();
                DoEvent<EventDataBase, ISwitchTailPageHandler>(FileManager.Instance.CurrentFile.CurrentPage, eventData, PlayStateEvents.switchTailPageHandler);
                SinglePool<SylaTec.EventDataBase>.Release(eventData);
            }
        }
        void DoLeaveTailPageEvent()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                EventDataBase eventData = SinglePool<SylaTec.EventDataBase>.Get();
                DoEvent<EventDataBase, ILeaveTailPageHandler>(FileManager.Instance.CurrentFile.CurrentPage, eventData, PlayStateEvents.leaveTailPageHandler);
                SinglePool<SylaTec.EventDataBase>.Release(eventData);
            }
        }
        /// <summary>
        /// Mirrors DoStartSwitchPageEvent with the end handler, dispatched after the page switch
        /// has been committed.
        /// </summary>
        void DoEndSwitchPageEvent(int fromPageIndex, int toPageIndex)
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                SwitchPageData swithPageData = SinglePool<SylaTec.SwitchPageData>.Get();
                swithPageData.switchFromPage = fromPageIndex;
                swithPageData.switchToPage = toPageIndex;
                DoEvent<SwitchPageData, IEndSwitchPageHandler>(FileManager.Instance.CurrentFile.GetPage(fromPageIndex), swithPageData, PlayStateEvents.endSwitchPageItemHandler);
                DoEvent<SwitchPageData, IEndSwitchPageHandler>(FileManager.Instance.CurrentFile.GetPage(toPageIndex), swithPageData, PlayStateEvents.endSwitchPageItemHandler);
                SinglePool<SylaTec.SwitchPageData>.Release(swithPageData);
            }
        }
        /// <summary>
        /// Executes functor on the Root of each item in the page's ListItems, in list order,
        /// through ExecuteEvents.Execute; a null page is skipped.
        /// </summary>
        void DoEvent<T, W>(PageInstance page, T data, ExecuteEvents.EventFunction<W> functor) where T : EventDataBase where W : IEventInterfaces
        {
            if (page != null)
            {
                for (int i = 0; i < page.ListItems.Count; i++)
                {
                    ExecuteEvents.Execute<W>(page.ListItems[i].Root, data, functor);
                }
            }
        }
        #endregion
    }
}
