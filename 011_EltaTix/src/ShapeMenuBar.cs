namespace EltaTix
{
    /// <summary>
    /// 形状格式菜单条
    /// </summary>
    internal sealed class ShapeMenuBar : MenuBarBase
    {
    }
}
