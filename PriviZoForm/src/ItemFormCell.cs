using PriviZo.FlyingText3D.ItemText;

namespace PriviZo.Form
{
    /// <summary>
    /// 单元格里的3D文字
    /// </summary>
    public class ItemFormCell
    {
        public ItemText itemText;
        //为 true 时文字的属性变化不回写单元格（调整行高期间）
        public bool noAttributeChange;

        public ItemFormCell(ItemText text)
        {
            itemText = text;
        }

        /// <summary>
        /// 把文字当前的尺寸写回它的数据
        /// </summary>
        public void Pack()
        {
            if (itemText.Root != null)
            {
                itemText.Data.LocalPosition = itemText.Root.transform.localPosition;
            }
        }
    }
}
