/*
 * End screen of play mode. A left swipe or the return key closes it and moves the state manager to
 * Edit, while a right swipe closes it and opens DlgPlayState again. The swipe handler and the
 * return registration are added in OnEnter and removed in OnExit.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using SylaTec;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgplaystateend.ab")]
    class DlgPlayStateEnd : DlgBase, IReturn
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            EasyTouch.On_SwipeEnd += OnSwipeEnd;
            RegisterReturn();
        }

        protected override void OnExit()
        {
            base.OnExit();
            EasyTouch.On_SwipeEnd -= OnSwipeEnd;

            UnregisterReturn();
        }

        private void OnExitPlayState()
        {
            UIManager.Instance.Close(this);
            PPTStateManager.Instance.Transite(FSMStateEnum.Edit);
        }

        /// <summary>
        /// Swipes in other directions are ignored.
        /// </summary>
        private void OnSwipeEnd(Gesture gesture)
        {
            if (gesture.swipe == EasyTouch.SwipeDirection.Left)
            {
                OnExitPlayState();
            }
            else if(gesture.swipe == EasyTouch.SwipeDirection.Right)
            {
                // Stays in play mode: there is no state transition, only a switch back to the play
                // dialog.
                UIManager.Instance.Close(this);
                UIManager.Instance.Open<DlgPlayState>();
            }
        }

        public void RegisterReturn()
        {
            ResponseReturn.Register(this);
        }

        public void UnregisterReturn()
        {
            ResponseReturn.Unregister(this);
        }

        public void OnReturn()
        {
            OnExitPlayState();
        }
    }
}
