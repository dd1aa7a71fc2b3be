using System;

namespace EltaTix
{

    #region Scroll WheelA

    /// <summary>
    /// 滚动轮消息事件源
    /// </summary>
    public class ModelScrollWhellEventArgs : EventArgs
    {
        /// <summary>
        /// The slider value sent to listeners, taken as the new camera distance.
        /// </summary>
        public float value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 距离改变消息事件源
    /// </summary>
    public class ModelDistanceChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The current camera distance; the panel copies it into the slider.
        /// </summary>
        public float distance
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 初始化消息事件源
    /// </summary>
    public class ModelInitScrollDistanceEventArgs : EventArgs
    {
        /// <summary>
        /// The initial distance; reset returns to it.
        /// </summary>
        public float distance
        {
            get;
            set;
        }

        /// <summary>
        /// The lower bound the slider is given.
        /// </summary>
        public float minDistance
        {
            get;
            set;
        }

        public float maxDistance
        {
            get;
            set;
        }

    }
    #endregion
}
