namespace EltaTix
{
    /// <summary>
    /// 动态数字格式菜单条
    /// </summary>
    internal sealed class DynamicNumberFormatMenuBar : MenuBarBase
    {
    }
}
