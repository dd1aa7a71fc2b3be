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

        //设置时两边各一半
        public float Horizontal
        {
            get { return left + right; }
            set { left = right = value * 0.5f; }
        }

        public float Vertical
        {
            get { return top + bottom; }
            set { top = bottom = value * 0.5f; }
        }

        public bool hasHorizontalPadding
        {
            get { return Horizontal > 0; }
            set { Horizontal = value ? Text3DSetting.PaddingWidth : 0; }
        }

        public bool hasVerticalPadding
        {
            get { return Vertical > 0; }
            set { Vertical = value ? Text3DSetting.PaddingHeight : 0; }
        }
    }
}
