using EltaTix.UI;
using PriviZo.DataProvider.BaseData;

namespace EltaTix
{
	/// <summary>
	/// Report entry for one unsupported element; itemInstance is the source of the row's thumbnail
	/// preview.
	/// </summary>
	internal class ParseResultOtherItemData : IScrollItemData
	{
		public BaseInstance itemInstance;
		/// <summary>
		/// 属性
		/// </summary>
		public string property;
		/// <summary>
		/// 替代
		/// </summary>
		public string alternative;
		/// <summary>
		/// 页码，当itemType为Smartart或OLE时不生效
		/// </summary>
		public int page;
		/// <summary>
		/// 元素类型
		/// </summary>
		public UnsupportedItemType itemType;
		/// <summary>
		/// 是否显示OLE封装图片
		/// </summary>
		public bool oleShowIcon;
	}
}
