/*
 * Holds one cached ExecuteEvents.EventFunction per play-state handler interface, for passing to
 * Unity's ExecuteEvents. Each static field is bound to the private Execute overload whose first
 * parameter matches its interface. That overload checks the event data type with ValidateEventData
 * and calls the handler method. Read-only properties return the same delegate instances, and
 * SwitchPageData is the payload of the page-switch handlers.
 */
using UnityEngine.EventSystems;

namespace SylaTec
{
    public class PlayStateEvents
    {
        /// <summary>
        /// The field type picks the Execute overload, so each delegate is created once during
        /// static initialization.
        /// </summary>
        private static readonly ExecuteEvents.EventFunction<IShowItemHandler> _showItemHandler = Execute;
        private static void Execute(IShowItemHandler handler, EventDataBase data)
        {
            // ValidateEventData throws an ArgumentException when data is not of the requested
            // type.
            handler.OnShow(ExecuteEvents.ValidateEventData<EventDataBase>(data));
        }

        private static readonly ExecuteEvents.EventFunction<IHideItemHandler> _hideItemHandler = Execute;
        private static void Execute(IHideItemHandler handler, EventDataBase data)
        {
            handler.OnHide(ExecuteEvents.ValidateEventData<EventDataBase>(data));
        }

        private static readonly ExecuteEvents.EventFunction<IStartSwitchPageHandler> _startSwitchPageItemHandler = Execute;
        private static void Execute(IStartSwitchPageHandler handler, EventDataBase data)
        {
            // The page-switch handlers need a SwitchPageData; passing a plain EventDataBase makes
            // ValidateEventData throw.
            handler.OnStartSwitchPage(ExecuteEvents.ValidateEventData<SwitchPageData>(data));
        }

        private static readonly ExecuteEvents.EventFunction<IEndSwitchPageHandler> _endSwitchPageItemHandler = Execute;
        private static void Execute(IEndSwitchPageHandler handler, EventDataBase data)
        {
            handler.OnEndSwitchPage(ExecuteEvents.ValidateEventData<SwitchPageData>(data));
        }

        /// <summary>
        /// The enter-play-state, created and tail-page handlers validate against EventDataBase, so
        /// any non-null event data passes.
        /// </summary>
        private static readonly ExecuteEvents.EventFunction<IEnterPlayStateHandler> _enterPlayStateHandler = Execute;
        private static void Execute(IEnterPlayStateHandler handler, EventDataBase data)
        {
            handler.OnEnterPlayState(ExecuteEvents.ValidateEventData<EventDataBase>(data));
        }

        private static readonly ExecuteEvents.EventFunction<ICreatedHandler> _createdHandler = Execute;
        private static void Execute(ICreatedHandler handler, EventDataBase data)
        {
            handler.OnCreated(ExecuteEvents.ValidateEventData<EventDataBase>(data));
        }

        private static readonly ExecuteEvents.EventFunction<ISwitchTailPageHandler> _switchTailPageHandler = Execute;
        private static void Execute(ISwitchTailPageHandler handler, EventDataBase data)
        {
            handler.OnSwitchTailPage(ExecuteEvents.ValidateEventData<EventDataBase>(data));
        }

        private static readonly ExecuteEvents.EventFunction<ILeaveTailPageHandler> _leaveTailPageHandler = Execute;
        private static void Execute(ILeaveTailPageHandler handler, EventDataBase data)
        {
            handler.OnLevelTailPage(ExecuteEvents.ValidateEventData<EventDataBase>(data));
        }

        /// <summary>
        /// Each property returns the cached delegate, so repeated calls allocate nothing.
        /// </summary>
        public static ExecuteEvents.EventFunction<IShowItemHandler> showItemHandler
        {
            get { return _showItemHandler; }
        }

        public static ExecuteEvents.EventFunction<IHideItemHandler> hideItemHandler
        {
            get { return _hideItemHandler; }
        }

        public static ExecuteEvents.EventFunction<IStartSwitchPageHandler> startSwitchPageItemHandler
        {
            get { return _startSwitchPageItemHandler; }
        }

        public static ExecuteEvents.EventFunction<IEndSwitchPageHandler> endSwitchPageItemHandler
        {
            get { return _endSwitchPageItemHandler; }
        }

        public static ExecuteEvents.EventFunction<IEnterPlayStateHandler> enterPlayStateHandler
        {
            get { return _enterPlayStateHandler; }
        }

        public static ExecuteEvents.EventFunction<ICreatedHandler> createdHandler
        {
            get { return _createdHandler; }
        }

        public static ExecuteEvents.EventFunction<ISwitchTailPageHandler> switchTailPageHandler
        {
            get { return _switchTailPageHandler; }
        }

        public static ExecuteEvents.EventFunction<ILeaveTailPageHandler> leaveTailPageHandler
        {
            get { return _leaveTailPageHandler; }
        }
    }

    /// <summary>
    /// Event data for a page switch, carrying the page values switched from and to.
    /// </summary>
    public class SwitchPageData : EventDataBase
    {
        public int switchFromPage;

        public int switchToPage;
    }
}
