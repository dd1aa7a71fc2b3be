using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class FillingTexture : ICloneable
    {
        //纹理资源路径
        public string path;
        //不透明度、平铺与否、平铺缩放和偏移、对齐位置
        public float alpha = 1f;
        public bool repeat;
        public Vector2 scale = Vector2.one;
        public Vector2 offset;
        public Align align = Align.TL;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
