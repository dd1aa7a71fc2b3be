/*
 * Three int-backed handling modes for a category node.
 */
namespace ResClassify.Scripts.Bean
{
    /// <summary>
    /// 栏目节点处理类型
    /// </summary>
    public enum CategoryNodeMode : int
    {
        Normal = 0,
        Del = 1,
        Edit = 2
    }
}
