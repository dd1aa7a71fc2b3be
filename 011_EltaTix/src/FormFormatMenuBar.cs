namespace EltaTix
{
    /// <summary>
    /// 表格格式菜单条
    /// </summary>
    internal sealed class FormFormatMenuBar : MenuBarBase
    {
    }
}
