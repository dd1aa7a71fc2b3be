namespace EltaTix
{
    using System;

    /// <summary>
    /// Event data for a focus change: the object that lost focus and the object that gained it;
    /// either may be null.
    /// </summary>
    public class UIFocusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 焦点丢失者
        /// </summary>
        /// <value>The previous focus.</value>
        public IFocusable PreFocus { get { return preFocus; } set { preFocus = value; } }
        /// <summary>
        /// 焦点获得者
        /// </summary>
        /// <value>The current focus.</value>
        public IFocusable CurrentFocus { get { return currentFocus; } set { currentFocus = value; } }

        /// <summary>
        /// Both stay null until set, so handlers must handle a missing side, such as the first
        /// focus with no previous owner.
        /// </summary>
        IFocusable preFocus = null;
        IFocusable currentFocus = null;

    }
}
