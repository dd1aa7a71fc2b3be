using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace EltaTix
{
    public static class ControlHelper
    {
        // Puts the control component on the item's root once; returns it, or null when the item has no root.
        public static T AddControl<T>(BaseInstance item) where T : Component
        {
            if (item == null || item.Root == null)
            {
                return null;
            }
            T control = item.Root.GetComponent<T>();
            return control != null ? control : item.Root.AddComponent<T>();
        }
    }
}
