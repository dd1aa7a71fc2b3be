/*
 * Exposes the pages selected in a PageViewList supplied through Init, and relays selection-change
 * notifications to subscribers held in a WeakEvent.
 */
using System;
using System.Collections.Generic;
using Autofac;
using PRIRAVEXCommon;
using PriviZo.PPTPage;

namespace EltaTix
{
    [Register(Singleton = true)]
    class PageSelection
    {
        private PageViewList _pageViewList = null;

        public void Init(PageViewList pageViewList)
        {
            _pageViewList = pageViewList;
        }

        private WeakEvent<EventHandler> onPageSelectChanged = new WeakEvent<EventHandler>();
        public event EventHandler OnPageSelectChanged
        {
            add { onPageSelectChanged.Add(value); }
            remove { onPageSelectChanged.Remove(value); }
        }
        public List<PageInstance> GetSelectedPages
        {
            get
            {
                // Before Init runs, this returns null rather than an empty list.
                if (_pageViewList == null) return null;
                return _pageViewList.GetSelectedPages();
            }
        }
        /// <summary>
        /// Nothing in this class calls this method; callers raise it themselves after changing the
        /// selection, with EventArgs.Empty as the payload.
        /// </summary>
        public void InvokePageSelectChanged()
        {
            onPageSelectChanged.Raise(this, EventArgs.Empty);
        }
    }

}
