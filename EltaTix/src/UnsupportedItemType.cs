/*
 * Kinds of document items treated as unsupported, from shapes and media to tables and formulas.
 */
namespace EltaTix
{
    /// <summary>
    /// 不支持的物体类型
    /// </summary>
    public enum UnsupportedItemType
    {
        Shape,
        Image,
        Text,
        Video,
        Audio,
        Head,
        Foot,
        OLE,
        Smartart,
        Chart,
        Table,
        Formula,
    }
}
