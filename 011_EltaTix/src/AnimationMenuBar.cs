namespace EltaTix
{
    /// <summary>
    /// 动画菜单条
    /// </summary>
    internal sealed class AnimationMenuBar : MenuBarBase
    {
    }
}
