/*
 * Pairs a piece of copied content with the hyperlink data attached to it; the constructor stores
 * both references as given, with no checks or conversion.
 */
namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 拷贝超链接数据
    /// </summary>
    public class HyperlinkCopyData : IHyperlinkCopyData
    {
        /// <summary>
        /// 拷贝的内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 超链接数据
        /// </summary>
        public IHyperlinkData HyperlinkData { get; set; }

        public HyperlinkCopyData(IHyperlinkData data, string content)
        {
            HyperlinkData = data;
            Content = content;
        }
    }
}
