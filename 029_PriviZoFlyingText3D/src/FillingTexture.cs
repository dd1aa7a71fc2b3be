using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class FillingTexture : ICloneable
    {
        //纹理资源路径
        public string path;
        //不透明度、是否平铺，平铺时的缩放、偏移与对齐
        public float alpha = 1f;
        public bool repeat;
        public Vector2 scale = Vector2.one;
        public Vector2 offset;
        public Align align;

        public object Clone()
        {
            return new FillingTexture { path = path, alpha = alpha, repeat = repeat, scale = scale, offset = offset, align = align };
        }
    }
}
