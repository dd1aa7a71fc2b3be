/*
 * Holds one action being played together with the play record before it, so records chain
 * backwards through PreAction. The play status is set separately through its property after
 * construction.
 */
using PriviZo.ActionComponent;

namespace SylaTec
{
    /// <summary>
    /// 动作播放时的数据类型
    /// </summary>
    public class PlayActionData
    {
        /// <summary>
        /// 当前播放的动画
        /// </summary>
        private ActionData action;
        /// <summary>
        /// 上一个动画
        /// </summary>
        private PlayActionData preAction;
        /// <summary>
        /// 动画播放表示
        /// </summary>
        private PlayActionStatus playStatus;
        public PlayActionData(ActionData currentAction, PlayActionData prevPlayAction)
        {
            action = currentAction;
            // The previous record may be null when this is the first action in the chain.
            PreAction = prevPlayAction;
        }

        public ActionData Action => action;
        /// <summary>
        /// 动画播放状态
        /// </summary>
        public PlayActionStatus PlayStatus { get => playStatus; set => playStatus = value; }

        /// <summary>
        /// 前一个动画
        /// </summary>
        public PlayActionData PreAction { get => preAction; set => preAction = value; }

    }
}
