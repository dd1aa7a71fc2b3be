/*
 * Play-mode overlay that turns touch gestures into page navigation and zoom, and shows a sliding
 * top bar with the page number and an exit button. OnEnter hides the bar one bar height above its
 * layout position, subscribes to gesture, page-switch and play-over events, and registers for the
 * return key. OnExit undoes all of this and stops any running slide. Taps on empty space toggle
 * the bar, and swipes change page unless the touch was part of a pinch. Double taps and pinches
 * set the page scale.
 */
using HedgehogTeam.EasyTouch;
using PRIRAVEXCommon;
using GalroRo;
using SylaTec;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgplaystate.ab")]
    class DlgPlayState : DlgBase,IReturn
    {
        /// <summary>
        /// Seconds each slide of the top bar takes.
        /// </summary>
        const float TopBarMoveTime = 0.5f;

        private RectTransform _topRT;
        private Text _txtIndex;
        //顶部条tween
        private Tween _topBarTween;

        Vector2 _topHidePosition = Vector2.zero;
        bool _isShowTopBar;
        /// <summary>
        /// Tracks the double-tap zoom state; pinching does not change it.
        /// </summary>
        bool _toggleDoubleTap;

        /// <summary>
        /// Finger ids that took part in the latest pinch, checked when a swipe ends.
        /// </summary>
        List<int> _pinchFingers = new List<int>();

        protected override void OnEnter()
        {
            base.OnEnter();
            _topRT = transform.Find("Top") as RectTransform;

            _txtIndex = _topRT.Find("Text").GetComponent<Text>();

            _topRT.Find("BtnExit").GetComponent<Button>().onClick.AddListener(OnExitPlayState);

            // The hidden position is one bar height above the layout position, and the show target
            // later subtracts that height again to get back to it.
            _topHidePosition = _topRT.anchoredPosition + new Vector2(0, _topRT.rect.height);

            _topRT.anchoredPosition = _topHidePosition;
            _topRT.gameObject.SetActive(false);

            AddListener();
            RegisterReturn();
        }

        protected override void OnExit()
        {
            base.OnExit();
            RemoveListener();
            _topBarTween?.Kill();
            UnregisterReturn();
        }
        private void AddListener()
        {
            HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap += OnSaimpleTap;
            HedgehogTeam.EasyTouch.EasyTouch.On_SwipeStart += OnSwipeStart;
            HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd += OnSwipeEnd;
            HedgehogTeam.EasyTouch.EasyTouch.On_DoubleTap += OnDoubleTap;

            HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn += OnPinchIn;
            HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut += OnPinchOut;

            FileManager.Instance.OnSwitchPage += OnSwitchPage;
            PlayControl.Instance.onPlayOver += OnPlayStateEnd;
        }

        private void RemoveListener()
        {

            HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap -= OnSaimpleTap;
            HedgehogTeam.EasyTouch.EasyTouch.On_SwipeStart -= OnSwipeStart;
            HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd -= OnSwipeEnd;
            HedgehogTeam.EasyTouch.EasyTouch.On_DoubleTap -= OnDoubleTap;
            HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn -= OnPinchIn;
            HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut -= OnPinchOut;

            FileManager.Instance.OnSwitchPage -= OnSwitchPage;
            PlayControl.Instance.onPlayOver -= OnPlayStateEnd;
        }

        private void OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            RefreshPageIndexTip();
        }
        //退出播放状态
        void OnExitPlayState()
        {
            UIManager.Instance.Close(this);
            PPTStateManager.Instance.Transite(FSMStateEnum.EditState);
        }

        void OnToggleTopBar()
        {
            // A toggle while the bar is still sliding is ignored, so the bar never reverses
            // mid-motion.
            if (_topBarTween != null && _topBarTween.IsPlaying())
                return;
            if (_isShowTopBar)
            {
                _topBarTween = _topRT.DOAnchorPosY(_topHidePosition.y, TopBarMoveTime).OnComplete(() =>
                {
                    _topBarTween = null;
                    // The bar is deactivated only after it has slid fully out.
                    _topRT.gameObject.SetActive(false);
                });
                _isShowTopBar = false;
                return;
            }
            _topRT.gameObject.SetActive(true);
            RefreshPageIndexTip();
            _topBarTween = _topRT.DOAnchorPosY(_topHidePosition.y - _topRT.rect.height, TopBarMoveTime).OnComplete(() =>
            {
                _topBarTween = null;
            });
            _isShowTopBar = true;
        }
        private void RefreshPageIndexTip()
        {
            // Shows the page number one-based, so index 0 of 12 pages reads 1/12.
            _txtIndex.text = $"{FileManager.Instance.CurrentFile.CurrentPageIndex + 1}/{FileManager.Instance.CurrentFile.PageCount}";
        }

        /// <summary>
        /// 是否在hover UI
        /// </summary>
        /// <returns></returns>
        bool MouseHoverUI()
        {
            List<RaycastResult> raycastResults = Tools.GetPointerOverUIObject();
            int UILayer = LayerId.UI;
            for (int i = 0; i < raycastResults.Count; i++)
            {
                // Any hit on the UI layer counts, so taps on the bar's own buttons neither toggle
                // it nor zoom.
                if (raycastResults[i].gameObject.layer == UILayer)
                {
                    return true;
                }
            }
            return false;
        }
        void OnPlayStateEnd()
        {
            UIManager.Instance.Close(this);
            // When playback finishes, this overlay is replaced by the end dialog.
            UIManager.Instance.Open<DlgPlayStateEnd>();
        }

        private void OnSaimpleTap(Gesture gesture)
        {
            if (!MouseHoverUI())
            {
                OnToggleTopBar();
            }
        }
        private void OnSwipeStart(Gesture gesture)
        {
            // A new swipe starts with no pinch fingers recorded.
            _pinchFingers.Clear();
        }
        private void OnSwipeEnd(Gesture gesture)
        {
            Touch[] touchs = Input.touches;
            for (int i = 0; i < touchs.Length; i++)
            {
                // If any current finger was part of a pinch, the movement was a zoom, so no page
                // switch happens.
                if (_pinchFingers.Contains(touchs[i].fingerId))
                    return;
            }
            if (gesture.swipe == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Left)
            {
                // A leftward swipe goes forward a page and a rightward one goes back.
                PlayControl.Instance.SwitchNextPage();
            }
            else if (gesture.swipe == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Right)
            {
                PlayControl.Instance.SwitchLastPage();
            }
        }
        private void OnDoubleTap(Gesture gesture)
        {
            if (!MouseHoverUI())
            {
                _toggleDoubleTap = !_toggleDoubleTap;
                // Alternates between 1.5 and 1, whatever scale a pinch set in between.
                PageScaleController.Instance.SetPageScale(_toggleDoubleTap ? 1.5f : 1);
            }
        }
        private void OnPinchIn(Gesture gesture)
        {
            // Fingers are recorded even over UI, so a pinch there still blocks a page switch when
            // the swipe ends.
            RecordTouchsFinger();
            if (!MouseHoverUI())
            {
                // The step is scaled by frame time; for example, deltaPinch 20 at 0.02 s lowers
                // the scale by 0.02. Pinching in never goes below 0.5.
                float scaleValue = PageScaleController.Instance.CurrentPageScale - gesture.deltaPinch * .05f * Time.deltaTime;
                if (scaleValue < 0.5f)
                    scaleValue = 0.5f;
                PageScaleController.Instance.SetPageScale(scaleValue);
            }
        }
        private void OnPinchOut(Gesture gesture)
        {
            RecordTouchsFinger();
            if (!MouseHoverUI())
            {
                float scaleValue = PageScaleController.Instance.CurrentPageScale + gesture.deltaPinch * .05f * Time.deltaTime;
                // Pinching out stops at 1.5, the same value the double tap zooms to.
                if (scaleValue > 1.5f)
                    scaleValue = 1.5f;
                PageScaleController.Instance.SetPageScale(scaleValue);
            }
        }

        void RecordTouchsFinger()
        {
            Touch[] touchs = Input.touches;
            // Only the fingers touching at the latest pinch event are kept.
            _pinchFingers.Clear();
            for (int i = 0; i < touchs.Length; i++)
            {
                _pinchFingers.Add(touchs[i].fingerId);
            }
        }

        public void RegisterReturn()
        {
            // Puts this dialog at the top of the return stack so it gets the next return press.
            ResponseReturn.Register(this);
        }

        public void UnregisterReturn()
        {
            ResponseReturn.Unregister(this);
        }

        public void OnReturn()
        {
            // A return press while the bar is hidden shows it, and a press while it is shown
            // leaves play mode.
            if (_isShowTopBar)
            {
                OnExitPlayState();
            }
            else
            {
                OnToggleTopBar();
            }
        }
    }
}
