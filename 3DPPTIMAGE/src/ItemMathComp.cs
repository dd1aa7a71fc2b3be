namespace _3DPPT_IMAGE
{
    /// <summary>
    /// A formula item: the formula is shown as the image file its data names, as an image item
    /// shows it.
    /// </summary>
    public class ItemMathComp : ItemImageComp
    {
        public ItemDataMath itemDataMath;

        public ItemMathComp(ItemDataMath data)
        {
            Data = data;
            itemDataImage = data;
            itemDataMath = data;
        }

        /// <summary>
        /// Shows the formula again from the image file its data names now.
        /// </summary>
        public void ReflushMath()
        {
            itemDataImage = itemDataMath;
            ReflushImage();
        }
    }
}
