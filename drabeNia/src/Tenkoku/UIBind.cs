using RenleNix.UISystem;
using UnityEngine;

namespace drabeNia.Tenkoku
{
    /// <summary>
    /// The name index over a prefab's children, as the framework's FrameworkUIBind builds it.
    /// </summary>
    public class UIBind : FrameworkUIBind
    {
        public UIBind(Transform tran) : base(tran)
        {
        }
    }
}
