/*
 * Declares the payloads for the 3D preview's wheel, distance and initial-distance messages, and a
 * process-wide ModelInfoEventManager that holds one weak event per message. Senders call Raise on
 * the weak event fields directly. The distance and init-distance events also get standard
 * accessors, so listeners can subscribe with += and -=.
 */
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
        /// ModelControlPanel sends its slider value here, within the range set by the init-distance
        /// message.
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
        /// A receiving slider sets its minimum and maximum from the two properties below first,
        /// then takes this value.
        /// </summary>
        public float distance
        {
            get;
            set;
        }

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

    /// <summary>
    /// The 3D model view's events: the panel's wheel slider and reset, and the camera's distance
    /// back to the panel. Listeners are held weakly.
    /// </summary>
    public class ModelInfoEventManager
    {
        /// <summary>
        /// Created once by the static initializer, so every caller shares this instance and its
        /// subscriptions.
        /// </summary>
        private static readonly ModelInfoEventManager _instance = new ModelInfoEventManager();

        public static ModelInfoEventManager Instance
        {
            get { return _instance; }
        }

        public PRIRAVEXCommon.WeakEvent<EventHandler<ModelScrollWhellEventArgs>> ScrollWhellWeakEvent = new PRIRAVEXCommon.WeakEvent<EventHandler<ModelScrollWhellEventArgs>>();

        /// <summary>
        /// Carries no data; ModelControlPanel raises it with EventArgs.Empty when the reset button
        /// is pressed.
        /// </summary>
        public PRIRAVEXCommon.WeakEvent<EventHandler> RestRotationWeakEvent = new PRIRAVEXCommon.WeakEvent<EventHandler>();

        public PRIRAVEXCommon.WeakEvent<EventHandler<ModelDistanceChangeEventArgs>> DistanceChangeWeakEvent = new PRIRAVEXCommon.WeakEvent<EventHandler<ModelDistanceChangeEventArgs>>();

        public PRIRAVEXCommon.WeakEvent<EventHandler<ModelInitScrollDistanceEventArgs>> InitScrollDistanceWeakEvent = new PRIRAVEXCommon.WeakEvent<EventHandler<ModelInitScrollDistanceEventArgs>>();

        public event EventHandler<ModelDistanceChangeEventArgs> OnDistanceChangeEventHandler
        {
            // += and -= on this event are routed into DistanceChangeWeakEvent, so raising that
            // field reaches these handlers.
            add { DistanceChangeWeakEvent.Add(value); }
            remove { DistanceChangeWeakEvent.Remove(value); }
        }

        public event EventHandler<ModelInitScrollDistanceEventArgs> OnInitScrollDistanceEventHandler
        {
            add { InitScrollDistanceWeakEvent.Add(value); }
            remove { InitScrollDistanceWeakEvent.Remove(value); }
        }
    }
}
