using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// Registry from scene objects to their crop shapes.
    /// </summary>
    public class CutShapeItemManager
    {
        private static CutShapeItemManager _instance;
        private readonly Dictionary<GameObject, CutItemShape2D> _items = new Dictionary<GameObject, CutItemShape2D>();

        public static CutShapeItemManager Instance
        {
            get { return _instance ?? (_instance = new CutShapeItemManager()); }
        }

        public void AddItemShape(GameObject go, CutItemShape2D item)
        {
            _items[go] = item;
        }

        public void RemoveItemShape(GameObject go)
        {
            _items.Remove(go);
        }
    }
}
