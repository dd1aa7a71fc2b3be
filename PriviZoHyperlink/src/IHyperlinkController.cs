/*
 * Contract for the controllers here: the caller sets the three Action callbacks and calls
 * HyperlinkInvoke, which fires OnHyperlinkStart first and then at most one of OnHyperlinkFail or
 * OnHyperlinkSuccess, skipping any that are null, using IsValidity to choose.
 */
using System;
 
namespace PriviZo.Hyperlink
{
    /// <summary>
    /// 超链接控制器接口
    /// </summary>
    public interface IHyperlinkController
    {
      
        /// <summary>
        /// 获取超链接数据
        /// </summary>
        IHyperlinkData HyperlinkData
        {
            get;
            set;
        }
     
        /// <summary>
        /// 开始执行超链接的动作时进行的操作
        /// </summary>
        Action OnHyperlinkStart
        {
            get;
            set;
        }
     
        /// <summary>
        /// 超链接执行失败的情况下的操作
        /// </summary>
        Action OnHyperlinkFail
        {
            get;
            set;
        }
     
        /// <summary>
        /// 超链接执行成功的情况下的操作（如果有事件绑定的话在超链接数据有效时触发）
        /// </summary>
        Action OnHyperlinkSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// 执行超链接动作
        /// </summary>
        void HyperlinkInvoke();
      
        /// <summary>
        /// 检查超链接数据是否有效
        /// </summary>
        bool IsValidity();
    }
}
