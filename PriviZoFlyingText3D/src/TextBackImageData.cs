using System;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 文字背景样式：资源名、最小尺寸、背景内边距和3D背景的缩放
    /// </summary>
    public class TextBackImageData : ICloneable
    {
        public string path;
        public float min_width;
        public float min_height;
        public float padding_left;
        public float padding_right;
        public float padding_top;
        public float padding_bottom;
        public float scale = 1;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
