/*
 * Animated template dialog that OpenWnd loads from its PrefabPath attribute's path.
 */
using UnityEngine;

namespace RenleNix.UISystem
{
    [PrefabPath("Prefabs/EditorUI/VLTemplateView")]
    public class FrameworkTemplateView : FrameworkAnimateView
    {
        public FrameworkTemplateView()
        { }
    }
}
