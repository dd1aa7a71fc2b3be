namespace PriviZo.Form
{
    /// <summary>
    /// 查找字符时的位置信息
    /// </summary>
    public class FindWordInfo
    {
    }
}
