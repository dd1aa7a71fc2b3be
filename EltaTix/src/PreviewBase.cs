using System;
using System.Collections.Generic;
using PriviZo.Network.ContentManager;

namespace EltaTix
{
    /// <summary>
    /// Dialog that previews one of a list of online resources at a time: it holds the list and the
    /// selected index, steps through it, and calls CloseCallback when it closes.
    /// </summary>
    public class PreviewBase : DlgBase
    {
        public class ItemEntity
        {
            public string title;
            public string identifier;
            public string thumImgUrl;
            public string previewImgUrl;
            public string category;
            public DownloadStatus status;
        }

        public Action CloseCallback;

        protected List<ItemEntity> _items = new List<ItemEntity>();

        protected int _selectedIndex = -1;

        protected PreviewInsertState insertState = PreviewInsertState.Hide;

        protected override void OnExit()
        {
            base.OnExit();
            CloseCallback?.Invoke();
            CloseCallback = null;
        }

        /// <summary>
        /// Takes the new list and selects the given index in it.
        /// </summary>
        protected virtual void SetNewItemEntities(List<ItemEntity> items, int selectedIndex)
        {
            _items = items ?? new List<ItemEntity>();
            _selectedIndex = -1;
            if (selectedIndex >= 0 && selectedIndex < _items.Count)
            {
                OnSelectItem(selectedIndex);
            }
        }

        protected virtual void OnSelectItem(int index)
        {
            _selectedIndex = index;
        }

        protected virtual void OnPrevBtnClick()
        {
            if (_selectedIndex > 0)
            {
                OnSelectItem(_selectedIndex - 1);
            }
        }

        protected virtual void OnNextBtnClick()
        {
            if (_selectedIndex >= 0 && _selectedIndex < _items.Count - 1)
            {
                OnSelectItem(_selectedIndex + 1);
            }
        }

        protected virtual void OnInsertBtn()
        {
        }
    }
}
