/*
 * Singleton that reports guide button clicks to StatisticManager under fixed event names, passing
 * the module string where one is given. For the basic-operation guide it also times four gestures
 * (rotate X, Y, Z and scale). Start records the time of the first click, End reports the elapsed
 * milliseconds and clears that time, and Skip clears it without timing.
 */
using System;
using PriviZo.Statistic;
using Newtonsoft.Json;

namespace EltaTix
{
    internal class GuideStatisticMgr
    {
        private readonly static object _locker = new object();

        private static GuideStatisticMgr _inst;

        /// <summary>
        /// Start times for each gesture, where null means no timing is in progress. Repeated Start
        /// calls keep the first time, so a duration covers the span from the first click.
        /// </summary>
        DateTime? _rotateXStart, _rotateYStart, _rotateZStart;
        DateTime? _scaleZStart;


        /// <summary>
        /// Double-checked locking, so concurrent first accesses create only one instance.
        /// </summary>
        public static GuideStatisticMgr Instance
        {
            get
            {
                if (_inst == null)
                {
                    lock (_locker)
                    {
                        if (_inst == null)
                        {
                            _inst = new GuideStatisticMgr();
                        }
                    }
                }

                return _inst;
            }
        }

        /// <summary>
        /// The module string is sent as the event parameter; the other module-taking methods below
        /// do the same under their own event names.
        /// </summary>
        public void CoreFeatureNextBtn(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_CoreFeatureGuide_NextGuide", module);
        }
        public void CoreFeatureSkipBtn(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_CoreFeatureGuide_SkipGuide", module);
        }
        public void CoreFeatureCompleteBtn()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_CoreFeatureGuide_Complete");
        }
        public void CoreFeatureReviewBtn()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_CoreFeatureGuide_Review");
        }
        public void CoreFeaturePlayBtn()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_CoreFeatureGuide_Play");
        }
        public void CoreFeatureHelpBtn()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_CoreFeatureGuide_Help");
        }
        public void ScenePreviewPre(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideScenePreview_Pre", module);
        }

        public void ScenePreviewNext(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideScenePreview_Next", module);
        }
        public void ScenePreviewSkip(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideScenePreview_Skip", module);
        }

        public void TransitionPre(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideTransition_Pre", module);
        }
        public void TransitionNext(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideTransition_Next", module);
        }
        public void TransitionSkip(string module)
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideTransition_Skip", module);
        }

        /// <summary>
        /// Only the first click since the last End or Skip sets the start time, but every click is
        /// still reported.
        /// </summary>
        public void BasicOperation_RotateXStart()
        {
            if (_rotateXStart == null) _rotateXStart = DateTime.Now;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateXClick");
        }

        /// <summary>
        /// Does nothing without a prior Start. An End 2.5 seconds after Start reports "2500"; the
        /// double is formatted with the current culture, so any fraction may use a comma.
        /// </summary>
        public void BasicOperation_RotateXEnd()
        {
            if (_rotateXStart == null) return;
            double ms = (DateTime.Now - _rotateXStart.Value).TotalMilliseconds;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateXEnd", ms.ToString());
            _rotateXStart = null;
        }

        /// <summary>
        /// Reports the skip and resets the timer, so a later End reports nothing until a new Start.
        /// </summary>
        public void BasicOperation_RotateXSkip()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateXSkip");
            _rotateXStart = null;
        }

        /// <summary>
        /// Same timing scheme as rotate X, using _rotateYStart.
        /// </summary>
        public void BasicOperation_RotateYStart()
        {
            if (_rotateYStart == null) _rotateYStart = DateTime.Now;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateYClick");
        }

        public void BasicOperation_RotateYEnd()
        {
            if (_rotateYStart == null) return;
            double ms = (DateTime.Now - _rotateYStart.Value).TotalMilliseconds;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateYEnd", ms.ToString());
            _rotateYStart = null;
        }

        public void BasicOperation_RotateYSkip()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateYSkip");
            _rotateYStart = null;
        }

        /// <summary>
        /// Same timing scheme as rotate X, using _rotateZStart.
        /// </summary>
        public void BasicOperation_RotateZStart()
        {
            if (_rotateZStart == null) _rotateZStart = DateTime.Now;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateZClick");
        }

        public void BasicOperation_RotateZEnd()
        {
            if (_rotateZStart == null) return;
            double ms = (DateTime.Now - _rotateZStart.Value).TotalMilliseconds;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateZEnd", ms.ToString());
            _rotateZStart = null;
        }

        public void BasicOperation_RotateZSkip()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_RotateZSkip");
            _rotateZStart = null;
        }

        /// <summary>
        /// Same timing scheme as the rotations, using _scaleZStart.
        /// </summary>
        public void BasicOperation_ScaleStart()
        {
            if (_scaleZStart == null) _scaleZStart = DateTime.Now;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_ScaleClick");
        }

        public void BasicOperation_ScaleEnd()
        {
            if (_scaleZStart == null) return;
            double ms = (DateTime.Now - _scaleZStart.Value).TotalMilliseconds;
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_ScaleEnd", ms.ToString());
            _scaleZStart = null;
        }

        public void BasicOperation_ScaleSkip()
        {
            StatisticManager.Instance.StatisticEvent("3dppt_DlgGuideBasicOperation_ScaleSkip");
            _scaleZStart = null;
        }
    }
}
