namespace PriviZo.Form
{
    /// <summary>
    /// 表格操作
    /// </summary>
    public interface IFormAction
    {
    }
}
