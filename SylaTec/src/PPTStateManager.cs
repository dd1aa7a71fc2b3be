/*
 * Wraps one FSMSystem behind a lazily created shared instance and announces each real state change
 * to subscribers. Initialize must run before CurState or Transite, since both read the machine
 * that it creates. Transite raises the before-event with the current and target states, then
 * performs the FSMSystem transition, which runs the leave and enter hooks. It then raises the
 * after-event with the previous and new states. Subscribers are kept in WeakEvent containers
 * behind custom add and remove accessors.
 */
using System;
using System.Collections.Generic;
using PRIRAVEXCommon;
using UnityEngine;

namespace SylaTec
{
    /// <summary>
    ///  状态转换通知器，使用时在要响应的地方订阅该委托方法
    /// </summary>
    public class PPTStateManager
    {
        private static PPTStateManager _instance;
        public static PPTStateManager Instance
        {
            get
            {
                // Once the instance exists, the outer test skips the lock. The inner test stops
                // two threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new PPTStateManager();
                        }
                    }
                }

                return _instance;
            }
        }

        private FSMSystem stateFSMSystem;


        private WeakEvent<EventHandler<StateTransitionEventArgs>> weakEventOnStateTransition = new WeakEvent<EventHandler<StateTransitionEventArgs>>();
        /// <summary>
        /// FSM通知事件(可追加委托)
        /// </summary>
        public event EventHandler<StateTransitionEventArgs> OnStateTransitionChanged
        {
            add { weakEventOnStateTransition.Add(value); }
            remove { weakEventOnStateTransition.Remove(value); }
        }

        private WeakEvent<EventHandler<StateBeforeTransitionEventArgs>> weakEventOnBeforeStateTransition = new WeakEvent<EventHandler<StateBeforeTransitionEventArgs>>();
        /// <summary>
        /// FSM通知事件(可追加委托)
        /// </summary>
        public event EventHandler<StateBeforeTransitionEventArgs> OnBeforeStateTransition
        {
            add { weakEventOnBeforeStateTransition.Add(value); }
            remove { weakEventOnBeforeStateTransition.Remove(value); }
        }



        private PPTStateManager()
        {

        }
        /// <summary>
        /// Only the first call has effect; once stateFSMSystem exists, later calls are ignored even
        /// when they pass new states. A null dictionary still leaves a machine holding only None.
        /// </summary>
        public void Initialize(Dictionary<FSMStateEnum, FSMState> states)
        {
            if (stateFSMSystem == null)
            {
                stateFSMSystem = new FSMSystem();
                if (states == null)
                {
                    LogHelper.Log("State can't null.", LogHelper.LogType.Error);
                    return;
                }
                // An entry keyed None is dropped by AddState because None is already registered.
                foreach (var item in states)
                {
                    stateFSMSystem.AddState(item.Key, item.Value);
                }
            }

        }

        public FSMStateEnum CurState
        {
            get { return stateFSMSystem.CurState; }
        }
        /// <summary>
        /// 切换状态
        /// </summary>
        /// <param name="fSMStateEnum"></param>
        public void Transite(FSMStateEnum fSMStateEnum)
        {

            FSMStateEnum preState = stateFSMSystem.CurState;
            // Requesting the state the machine is already in changes nothing and raises no events.
            if (preState != fSMStateEnum)
            {
                StateBeforeTransitionEventArgs args = new StateBeforeTransitionEventArgs();
                args.CurState = preState;
                args.TargetState = fSMStateEnum;
                weakEventOnBeforeStateTransition.Raise(this, args);

                // FSMSystem ignores a target that was never registered. Both events are raised
                // regardless, and CurState carries the requested state.
                stateFSMSystem.Transition(fSMStateEnum);

                StateTransitionEventArgs stateTransitionEventArgs = new StateTransitionEventArgs();
                stateTransitionEventArgs.PreState = preState;
                stateTransitionEventArgs.CurState = fSMStateEnum;
                weakEventOnStateTransition.Raise(this, stateTransitionEventArgs);
            }
        }
        /// <summary>
        /// Every Instance access shares this lock. As a static readonly initializer, it is set
        /// before the getter can use it.
        /// </summary>
        private static readonly object locker = new object();
    }

    /// <summary>
    /// PreState is the state read before the transition call, and CurState is the state that was
    /// requested.
    /// </summary>
    public class StateTransitionEventArgs : EventArgs
    {
        private FSMStateEnum preState;
        private FSMStateEnum curState;
        public FSMStateEnum PreState
        {
            get
            {
                return preState;
            }

            set
            {
                preState = value;
            }
        }

        public FSMStateEnum CurState
        {
            get
            {
                return curState;
            }

            set
            {
                curState = value;
            }
        }
    }

    /// <summary>
    /// Filled before the transition. CurState is the state being left, and TargetState is the one
    /// requested.
    /// </summary>
    public class StateBeforeTransitionEventArgs : EventArgs
    {
        private FSMStateEnum targetState;
        private FSMStateEnum curState;
        public FSMStateEnum TargetState
        {
            get
            {
                return targetState;
            }

            set
            {
                targetState = value;
            }
        }

        public FSMStateEnum CurState
        {
            get
            {
                return curState;
            }

            set
            {
                curState = value;
            }
        }
    }
}
