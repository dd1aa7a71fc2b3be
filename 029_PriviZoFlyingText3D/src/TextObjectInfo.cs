using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 生成的3D文字物体上记录其文字信息和排版尺寸
    /// </summary>
    public class TextObjectInfo : MonoBehaviour
    {
        public TextInfo textInfo;
        public float realWidth;
        public float realHeight;
        public Vector2 minSize;
        public Padding padding;

        public string text
        {
            get { return textInfo == null ? null : textInfo.text; }
        }

        public float height
        {
            get { return realHeight; }
        }
    }
}
