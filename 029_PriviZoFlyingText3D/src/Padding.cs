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

        public float Horizontal
        {
            get { return left + right; }
        }

        public float Vertical
        {
            get { return top + bottom; }
        }
    }
}
