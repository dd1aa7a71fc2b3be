using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 菜单容器：创建放置菜单项的对象
    /// </summary>
    abstract class MenuContainer
    {
        public abstract GameObject Create();
    }
}
