using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Fades items while a copy is dragged with Ctrl: the alpha goes to a CanvasGroup on each
    /// item's root, added when missing.
    /// </summary>
    public class ShortcutChangeItemAlpah
    {
        public void SetAlpah(BaseInstance[] items, float alpha)
        {
            if (items == null)
                return;
            foreach (BaseInstance item in items)
            {
                if (item == null || item.Root == null)
                    continue;
                CanvasGroup group = item.Root.GetComponent<CanvasGroup>();
                if (group == null)
                    group = item.Root.AddComponent<CanvasGroup>();
                group.alpha = alpha;
            }
        }
    }
}
