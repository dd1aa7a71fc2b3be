namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 拷贝超链接数据接口
    /// </summary>
    public interface IHyperlinkCopyData
    {

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        string Content { get; set; }

        /// <summary>
        /// Gets or sets the hyperlink data.
        /// </summary>
        /// <value>The hyperlink data.</value>
        IHyperlinkData HyperlinkData { get; set; }
    }
}
