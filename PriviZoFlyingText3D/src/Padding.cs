using PriviZo.DataProvider.DataConvert;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 文本框内边距
    /// </summary>
    public class Padding
    {
        public float left;
        public float right;
        public float top;
        public float bottom;

        // These four follow from the sides and are not stored.
        //设置时两边各一半
        [Regardless]
        public float Horizontal
        {
            get { return left + right; }
            set { left = right = value * 0.5f; }
        }

        [Regardless]
        public float Vertical
        {
            get { return top + bottom; }
            set { top = bottom = value * 0.5f; }
        }

        [Regardless]
        public bool hasHorizontalPadding
        {
            get { return Horizontal > 0; }
            set { if (value != hasHorizontalPadding) Horizontal = value ? Text3DSetting.PaddingWidth : 0; }
        }

        [Regardless]
        public bool hasVerticalPadding
        {
            get { return Vertical > 0; }
            set { if (value != hasVerticalPadding) Vertical = value ? Text3DSetting.PaddingHeight : 0; }
        }
    }
}
