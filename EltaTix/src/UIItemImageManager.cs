using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 照片墙编辑列表的图片项，按在列表中的顺序（同级序号）取
    /// </summary>
    public class UIItemImageManager
    {
        private static UIItemImageManager _instance = null;

        public static UIItemImageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UIItemImageManager();
                }
                return _instance;
            }
        }

        private List<UIItemImage> _items = new List<UIItemImage>();

        public void Add(UIItemImage item)
        {
            if (!_items.Contains(item))
            {
                _items.Add(item);
            }
        }

        public void Remove(UIItemImage item)
        {
            _items.Remove(item);
        }

        public UIItemImage GetUIItemImage(int index)
        {
            _items.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
            return index >= 0 && index < _items.Count ? _items[index] : null;
        }
    }
}
