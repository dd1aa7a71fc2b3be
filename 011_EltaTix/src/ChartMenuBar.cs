namespace EltaTix
{
    /// <summary>
    /// 图表格式菜单条
    /// </summary>
    internal sealed class ChartMenuBar : MenuBarBase
    {
    }
}
