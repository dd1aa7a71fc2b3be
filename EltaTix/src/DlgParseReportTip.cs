/*
 * Shows a parse-report notice that closes itself after a 15-second countdown, and whose view
 * button leads either to the detail dialog or to an alert. The countdown runs in FixedUpdate on
 * unscaled time and is held by the _isPause flag. Minimizing the window, switching to the White_3D
 * style or pausing playback sets that flag. Pausing playback also hides the dialog, and it is
 * re-shown on Playing. Every event subscribed in OnEnter is removed in OnExit, so the two lists
 * must stay paired.
 */
using System;
using System.IO;
using Autofac;
using EltaTix.UI;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using SylaTec;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Path = System.IO.Path;
using Vector3 = UnityEngine.Vector3;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgparsereporttip.ab",Single = true)]
    class DlgParseReportTip : DlgBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            Button closeButton = transform.Find("CloseBtn").GetComponent<Button>();
            // The close button passes false so the statistic records a manual close, while the
            // countdown passes true.
            closeButton.onClick.AddListener(()=>CloseView(false));
            Button viewButton = transform.Find("ViewBtn").GetComponent<Button>();
            viewButton.onClick.AddListener(ViewBtnClickEvent);

            // Each entry restarts the countdown from its full length.
            RefreshTime();

            WndProcController.OnMinWindowEvent += OnMinWindowEvent;
            WindowController.Instance.OnWindowStyleChanged += OnWindowStyleChanged;
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransitionEvent;
 
        }

        protected override void OnExit()
        {
            base.OnExit();
            WndProcController.OnMinWindowEvent -= OnMinWindowEvent;
            WindowController.Instance.OnWindowStyleChanged -= OnWindowStyleChanged;
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransitionEvent;
        }


        /// <summary>
        /// Only the Playing and PlayPausing states are handled; any other state leaves the pause
        /// flag and visibility as they are.
        /// </summary>
        void OnStateTransitionEvent(object sender, StateTransitionEventArgs e)
        {
            switch (e.CurState)
            {
                case FSMStateEnum.Playing:
                    if (_preActiveState)
                    {
                        Continue();
                        gameObject.SetActive(true);
                    }

                    break;
                case FSMStateEnum.PlayPausing:
                    // The visibility is recorded only at PlayPausing, so on Playing the dialog is
                    // re-shown and resumed only if it was visible when playback paused; a dialog
                    // that was already hidden stays hidden.
                    _preActiveState = gameObject.activeInHierarchy;
                    if (_preActiveState)
                    {
                        Pause();
                        gameObject.SetActive(false);
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Minimizing pauses the countdown and restoring resumes it, whatever paused it before.
        /// </summary>
        void OnMinWindowEvent(bool isMinize)
        {
            if (isMinize)
            {
                Pause();
            }
            else
            {
                Continue();
            }
        }

        void OnWindowStyleChanged(object sender, WindowStyleEventArgs e)
        {
            // This handler only pauses and never resumes; the countdown continues only through a
            // restore from minimize or a Playing transition.
            if (e.Style == WStyle.White_3D)
            {
                Pause();
            }
        }

        bool _isPause = false;

        private float _timer = 0f;
        private bool _preActiveState;

        /// <summary>
        /// Unscaled fixed time keeps the countdown independent of Time.timeScale. With a 0.02 s
        /// fixed step, 15 seconds is 750 steps. Once _timer reaches zero or below, the first
        /// condition fails, so CloseView runs once per countdown.
        /// </summary>
        void FixedUpdate()
        {
            if (_timer > 0f && gameObject.activeInHierarchy && !_isPause)
            {
                _timer -= Time.fixedUnscaledDeltaTime;
                if (_timer <= 0f)
                {
                    CloseView(true);
                }
            }
        }

        public void RefreshTime()
        {
            //大概在15秒
            _timer = 15;
        }

        void Pause()
        {
            _isPause = true;
        }

        void Continue()
        {
            _isPause = false;
        }



        void CloseView(bool isAuto)
        {
            // Closing records the statistic and asks ParseReportManager to close the report view
            // for the current file; this method does not deactivate the dialog itself.
            ParseReportStatistic.CloseReportTip(isAuto);
            string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;
            DependencyInjection.Container.Resolve<ParseReportManager>().CloseReportView(id);
        }

        void ViewBtnClickEvent()
        {
            string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;


            bool hasUnsupportedItem = false;
            // If any manager lookup throws, the error is logged and the click does nothing else.
            try
            {
                bool unsupportedFontItem = ParseReportItemMgrBase<ParseReportFontItemMgr>.GetInstance(id).HasUnsupportedItem();
                bool unsupportedAnimItem = ParseReportItemMgrBase<ParseReportAnimItemMgr>.GetInstance(id).HasUnsupportedItem();
                bool unsupportedOtherItem = ParseReportItemMgrBase<ParseReportOtherItemMgr>.GetInstance(id).HasUnsupportedItem();

                // An unsupported item in any one of the three categories is enough to open the
                // detail dialog.
                hasUnsupportedItem = unsupportedFontItem || unsupportedAnimItem|| unsupportedOtherItem;
            }
            catch (Exception e)
            {
                LogHelper.LogError(e,"");
                return;
            }
      
            if (hasUnsupportedItem)
            {
                UIManager.Instance.Open<DlgParseReportDetail>();
                ParseReportStatistic.ShowDetailReport();
                // The tip is only hidden here; the report view is not closed, unlike in the branch
                // below.
                gameObject.SetActive(false);
            }
            else
            {
                // The same action serves the confirm button and the alert's close button, so both
                // only close the alert.
                var action = new Action(() => { UIManager.Instance.Close<DlgAlertBox>(); });
                var param = new DlgAlertBox.CustomParam
                {
                    buttonArr = new[] {DlgAlertBox.ButtonType.Center},
                    buttonTextArr = new[] {MultiLanguageDef.Common_Confirm},
                    buttonClickActionArr = new Action[] {action},
                    buttonSpacing = 0,
                    centerText = "没有需要替换的元素",
                    OnCloseButtonClickAction = action,
                    titleText = MultiLanguageDef.COMMON_NOTIFY,
                };

                DlgAlertBox.CustomShow(param);

                // With nothing to replace, the report view for this file is closed as soon as the
                // alert is shown.
                DependencyInjection.Container.Resolve<ParseReportManager>().CloseReportView(id);
            }

        }


    }

}
