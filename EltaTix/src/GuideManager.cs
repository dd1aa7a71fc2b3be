/*
 * Singleton that runs the first-use guides at startup and tears them down on Release. Start
 * resolves a per-user config, copying the bundled default when needed, then runs the new-feature
 * guide, the core-feature intro and the operation intro in that order, and hooks the detail-guide
 * listeners. The core-feature chain moves on through completion callbacks: the intro dialog, an
 * optional open-file dialog, the core-feature dialog, then an ending dialog that can loop back.
 * Each opened dialog adds a close action to _releaseCallback and removes it on completion, so
 * Release closes only what is still open.
 */
using BasicOperation;
using GalroRo;
using SylaTec;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    internal class GuideManager
    {
        /// <summary>
        /// Persisted flags, where true means that guide has not been shown yet; Record writes them
        /// to _jsonPath.
        /// </summary>
        private struct GuideConfig
        {
            public bool CoreFeatureIntro;
            public bool OperationIntro;
        }
        private static GuideManager _inst;
        private GuideManager()
        {
        }

        public static GuideManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating one.
                if (_inst == null)
                {
                    lock (_locker)
                    {
                        if (_inst == null)
                        {
                            _inst = new GuideManager();
                        }
                    }
                }
                return _inst;
            }
        }

        private UIManager _mgr
        {
            get
            {
                return UIManager.Instance;
            }
        }

        #region Data
        private string _jsonPath;
        private GuideConfig _guideConfig;
        private static readonly object _locker = new object();
        /// <summary>
        /// Multicast delegate of close or unsubscribe actions for guides that are still open or
        /// listening; Release invokes it.
        /// </summary>
        private Action _releaseCallback;
        #endregion

        #region Release & Lock & Start
        /// <summary>
        /// Closes any guides still pending, removes the detail-guide listeners and clears the
        /// singleton, so the next Instance access builds a fresh manager with empty state.
        /// </summary>
        public void Release()
        {
            _releaseCallback?.Invoke();
            DetailGuideManager.Instance.RemoveListeners();
            _inst = null;
        }

        /// <summary>
        /// Queues an IO command that unregisters shortcut operations; UnShield queues the matching
        /// re-register command.
        /// </summary>
        public void Shield()
        {
            CommandQueueManager.Instance.Enqueue(new CommandBody()
            {
                Type = CommandType.IO,
                CustomName = "UnRegisterShortcutOperation"
            });
        }

        public void UnShield()
        {
            CommandQueueManager.Instance.Enqueue(new CommandBody()
            {
                Type = CommandType.IO,
                CustomName = "RegisterShortcutOperation"
            });
        }

        /// <summary>
        /// Must run before Record is used, because it sets _jsonPath.
        /// </summary>
        public void Start()
        {
            var personalConfigPath = System.IO.Path.Combine(EltaTixEnviroment.Instance.RoamingDirectory, "Config/Guide/GuideConfig.json");
            // When no per-user config exists, seed it from the bundled default in streaming
            // assets, creating the folder first.
            if(!File.Exists(personalConfigPath))
            {
                var defaultConfigPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Config/Guide/GuideConfig.json");
                if(File.Exists(defaultConfigPath))
                {
                    var dir = Path.GetDirectoryName(personalConfigPath);
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    File.Copy(defaultConfigPath, personalConfigPath);
                }
            }
            _jsonPath = personalConfigPath;
            bool isFirstStart;
            // The file exists here either from an earlier run or from the copy above, and both
            // count as not a first start. Only when no default existed are all-true flags written
            // and the launch treated as a first start.
            if (File.Exists(_jsonPath))
            {
               _guideConfig = JsonHelper.LoadConfig<GuideConfig>(_jsonPath);
                isFirstStart = false;
            }
            else
            {
                _guideConfig = new GuideConfig() { CoreFeatureIntro = true, OperationIntro = true };
                Record();
                isFirstStart = true;
            }

            // The new-feature guide gets the first-start flag; the two guides after it read the
            // _guideConfig loaded above.
            NewFeatureGuide(isFirstStart);
            CoreFeatureIntroduceGuide();
            OperationIntroGuide();
            DetailGuideManager.Instance.AddListeners();
        }
        #endregion

        #region NewFeatureGuide
        /// <summary>
        /// On a first start the dialog is suppressed and only marked as seen. Otherwise it opens
        /// when the stored show flag is set and at least one enabled feature exists, and is then
        /// marked as seen.
        /// </summary>
        private void NewFeatureGuide(bool isFirstStart)
        {
            var m = new NewFeatureGuideManager();
            if (isFirstStart)
            {
                m.Record();
            }
            else
            {
                if (m.NeedShow(out var features) && features != null && features.Count > 0)
                {
                    // The close action stays in _releaseCallback until onComplete removes it, so
                    // Release closes the dialog only while it is open.
                    Action action = () =>
                    {
                        _mgr.Close<NewFeatureGuide>();
                    };
                    _releaseCallback += action;
                    var dlg = _mgr.Open<NewFeatureGuide>();
                    dlg.onComplete += () =>
                    {
                        _releaseCallback -= action;
                    };
                    dlg.SetData(features);
                    m.Record();
                }
            }
        }
        #endregion
        #region CoreFeatureIntroduceGuide
        /// <summary>
        /// Shown once: the flag is cleared and saved right after the dialog opens, so later starts
        /// skip it. Completing the dialog continues to OpenFileGuide.
        /// </summary>
        private void CoreFeatureIntroduceGuide()
        {
            if (_guideConfig.CoreFeatureIntro)
            {
                var datas = new CoreFeatureIntroGuideManager().GetShowDatas();
                if (datas != null && datas.Count > 0)
                {
                    Action action = () =>
                    {
                        _mgr.Close<CoreFeatureIntroduceGuide>();
                    };
                    _releaseCallback += action;
                    var dlg = _mgr.Open<CoreFeatureIntroduceGuide>();
                    dlg.onComplete += () =>
                    {
                        _releaseCallback -= action;
                    };
                    // Handlers run in subscription order, so the close action is dropped before
                    // the next guide starts.
                    dlg.onComplete += OpenFileGuide;
                    dlg.SetData(datas);
                    _guideConfig.CoreFeatureIntro = false;
                    Record();
                }
            }
        }

        /// <summary>
        /// The open-file dialog appears only when the current file has no path and is not in the
        /// edit record, and it continues to CoreFeatureGuide when completed. Otherwise the flow
        /// goes straight to CoreFeatureGuide.
        /// </summary>
        private void OpenFileGuide()
        {
            if (string.IsNullOrEmpty(FileManager.Instance.CurrentFile?.FilePath)) // 没有打开过文件
            {
                if (!PPTFileRecord.Instance.Contains(FileManager.Instance.CurrentFile)) //也没编辑过（文件）
                {
                    _mgr.Open<DlgGuideOpenFile>().onComplete += CoreFeatureGuide;
                    return;
                }
            }
            CoreFeatureGuide();           
        }
        #endregion
        #region CoreFeatureGuide
        /// <summary>
        /// Not gated by any config flag: it opens whenever enabled data exists. Completing it leads
        /// to EndingGuide, while skipping only drops the close action.
        /// </summary>
        private void CoreFeatureGuide()
        {
            var cfg = new CoreFeatureGuideManager();
            var datas = cfg.GetShowDatas();
            if (datas != null && datas.Count > 0)
            {
                Action action = () =>
                {
                    _mgr.Close<CoreFeatureGuide>();
                };
                _releaseCallback += action;
                var dlg = _mgr.Open<CoreFeatureGuide>();
                dlg.onComplete += () =>
                {
                    _releaseCallback -= action;
                    EndingGuide();
                };
                dlg.onSkip += () =>
                {
                    _releaseCallback -= action;
                };
                dlg.SetData(datas);
            }
        }

        /// <summary>
        /// OnReview reopens CoreFeatureGuide, so the user can loop between the two dialogs. Each
        /// pass adds and removes its own close action.
        /// </summary>
        private void EndingGuide()
        {
            Action action = () =>
            {
                _mgr.Close<CoreFeatureEndingGuide>();
            };
            _releaseCallback += action;
            var dlg = _mgr.Open<CoreFeatureEndingGuide>();
            dlg.OnComplete += ()=>
            {
                _releaseCallback -= action;
            };
            dlg.OnReview += ()=>
            {
                _releaseCallback -= action;
                CoreFeatureGuide();
            };
        }
        #endregion
        #region OperationIntroGuide
        /// <summary>
        /// Waits for the first non-empty selection instead of opening now. The release action
        /// unsubscribes only while the flag is still true, because SelectionChanged unsubscribes by
        /// itself when it clears the flag.
        /// </summary>
        private void OperationIntroGuide()
        {
            if (!_guideConfig.OperationIntro) return;
            SelectionManager.Instance.RegisterSelectionListChangeListener(SelectionChanged);
            _releaseCallback += () =>
            {
                if (_guideConfig.OperationIntro)
                {
                    SelectionManager.Instance.RemoveSelectionLister(SelectionChanged);
                }
            };
        }

        /// <summary>
        /// Ignores a blank slide and an empty selection. The first real selection unsubscribes,
        /// opens the guide and saves the cleared flag, so the guide is shown once.
        /// </summary>
        private void SelectionChanged(object sender, EventArgs e)
        {
            if (PPTStateManager.Instance.CurState == FSMStateEnum.BLANK_SLIDE) return;
            var ls = SelectionManager.Instance.SelectedGameObjectList;
            if (ls == null || ls.Count == 0) return;
            SelectionManager.Instance.RemoveSelectionLister(SelectionChanged);
            _mgr.Open<OperationIntroGuide>();
            _guideConfig.OperationIntro = false;
            Record();
        }
        #endregion
        /// <summary>
        /// Writes the current flags to the per-user config path chosen in Start.
        /// </summary>
        private void Record()
        {
            JsonHelper.SaveConfig(_guideConfig, _jsonPath);
        }
    }
}
