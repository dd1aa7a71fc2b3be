/*
 * An object that can carry a hyperlink: it reports whether one may be set now, sets, reads and
 * deletes its data, and gives an IHyperlinkCopyData for copying.
 */
namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 超链接实例接口
    /// </summary>
    public interface IHyperlinkInstance
    {
        /// <summary>
        /// 检查是否可以设置超链接(文字没选中或未选中内容过长会返回否)
        /// </summary>
        bool CanSetHyperlink { get; }

        /// <summary>
        /// 根据超链接数据设置超链接
        /// </summary>
        /// <param name="hyperlinkData">Hyperlink data.</param>
        void SetHyperlinkData(IHyperlinkData hyperlinkData);

        IHyperlinkData GetHyperlinkData();

        IHyperlinkCopyData GetCopyHyperlinkData();

        void DeleteHyperlink();
    }
}
